namespace DataLayer.Valvovan.Device
{
    /// <summary>
    /// Zero means no order has been chosen; the stored integer values must stay fixed.
    /// </summary>
    public enum PicturesSortingType
    {
        Undefined = 0,
        RecentFirst,
        OldestFirst,
        ByRoom,

        // Names under which the app refers to this type, beside those above.
        GroupByRoom = ByRoom,
        MetaDataCreationPictureAscending = OldestFirst,
        MetaDataCreationPictureDescending = RecentFirst,
        Oldest = OldestFirst,
        Recent = RecentFirst
    }
}
