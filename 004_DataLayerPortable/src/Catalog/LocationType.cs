namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Location values are grouped by tens: rooms, then floors, then levels.
    /// </summary>
    public enum LocationType
    {
        Undefined = 0,
        Kitchen = 1,
        LivingRoom = 2,
        Basement = 10, 
        GroundFloor = 11,
        FirstFloor = 12,
        SecondFloor = 13,
        Downstairs = 20,
        Upstairs = 21
    }
}
