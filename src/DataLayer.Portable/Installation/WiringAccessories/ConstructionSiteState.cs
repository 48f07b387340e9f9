namespace DataLayer.Portable.Installation.WiringAccessories
{
    /// <summary>
    /// Whether the site is new or an existing one.
    /// </summary>
    public enum ConstructionSiteState
    {
        Undefined,
        New,
        Used,

        // Names under which the app refers to this type, beside those above.
        Full = Used,
        Generated = Used,
        NotSelected = Undefined,
        None = Undefined
    }
}
