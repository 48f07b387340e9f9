namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Purpose of a location group; zero means not set.
    /// </summary>
    public enum LocationGroupType
    {
        Undefined = 0,
        CircuitProtectionComputing = 1,
        UserInterface = 2
    }
}
