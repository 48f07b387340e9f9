namespace DataLayer.Portable.Installation.WiringAccessories
{
    /// <summary>
    /// Whether the site is new or an existing one.
    /// </summary>
    public enum ConstructionSiteState
    {
        Undefined,
        New,
        Used
    }
}
