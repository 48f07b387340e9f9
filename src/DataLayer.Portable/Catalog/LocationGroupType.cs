namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Purpose of a location group; zero means not set.
    /// </summary>
    public enum LocationGroupType
    {
        Undefined = 0,
        CircuitProtectionComputing = 1,
        UserInterface = 2,

        // Names under which the app refers to this type, beside those above.
        Item = UserInterface,
        Room = UserInterface
    }
}
