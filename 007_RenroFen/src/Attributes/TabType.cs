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
        Help
    }
}
