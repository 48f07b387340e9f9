namespace DataLayer.Valvovan.Device
{
    /// <summary>
    /// Zero means no order has been chosen; the stored integer values must stay fixed.
    /// </summary>
    public enum AlbumSortingType
    {
        Undefined = 0,
        RecentFirst,
        OldestFirst,
        ByAlbumName,

        // Names under which the app refers to this type, beside those above.
        NoSelection = Undefined,
        AlbumName = ByAlbumName
    }
}
