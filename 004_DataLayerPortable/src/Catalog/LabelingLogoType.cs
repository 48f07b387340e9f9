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

    }
}
