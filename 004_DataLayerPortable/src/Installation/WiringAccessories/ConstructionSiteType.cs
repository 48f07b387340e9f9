namespace DataLayer.Portable.Installation.WiringAccessories
{
    /// <summary>
    /// Kind of dwelling the site is.
    /// </summary>
    public enum ConstructionSiteType
    {
        Undefined,
        House,
        Flat
    }
}
