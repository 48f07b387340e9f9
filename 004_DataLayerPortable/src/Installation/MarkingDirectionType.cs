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
        Default,

        // Names under which the app refers to this type, beside those above.
        Ascending = 4,
        Bottom = 5,
        InProgressive = 6,
        LeftToRight = 7,
        ReadingDirection = 8,
        Reversed = 9,
        RightToLeft = 10,
        VDEStandard = 11,
        BottomToTop = BottomTop,
        TopToBottom = TopBottom
    }
}
