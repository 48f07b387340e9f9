namespace RenroFen.Attributes
{
    /// <summary>
    /// Main navigation tabs. Undefined marks an unset value.
    /// </summary>
    public enum TabType
    {
        Undefined,
        Home,
        Catalog,
        Projects,
        Showroom,
        Help,

        // Names under which the app refers to this type, beside those above.
        Unknown = Undefined
    }
}
