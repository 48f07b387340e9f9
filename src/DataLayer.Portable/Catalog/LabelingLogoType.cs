namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Logo used on labels; zero means not set.
    /// </summary>
    public enum LabelingLogoType
    {
        Undefined = 0,
        None = 1,
        BrarorenLogo = 2,
        UserLogo = 3,

        // Names under which the app refers to this type, beside those above.
        FullPlate = 4,
        StripOnLeftSide = UserLogo,
        Braroren = BrarorenLogo,
        Custom = UserLogo,
        CustomMadeLogo = UserLogo,
        No = None,
        Own = UserLogo

    }
}
