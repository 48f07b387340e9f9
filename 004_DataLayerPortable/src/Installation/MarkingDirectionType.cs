namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Order in which markings run on the board.
    /// </summary>
    public enum MarkingDirectionType
    {
        Undefined,
        TopBottom,
        BottomTop,
        Default
    }
}
