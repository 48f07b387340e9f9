namespace DataLayer.Portable.Installation.WiringAccessories
{
    /// <summary>
    /// Kind of dwelling the site is.
    /// </summary>
    public enum ConstructionSiteType
    {
        Undefined,
        House,
        Flat,

        // Names under which the app refers to this type, beside those above.
        BuildingConstruction = House,
        NewConstruction = Flat,
        Undergroundconstruction = 5,
        None = Undefined
    }
}
