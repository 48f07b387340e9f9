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
        Ascending = TopBottom,
        Bottom = BottomTop,
        InProgressive = TopBottom,
        LeftToRight = TopBottom,
        ReadingDirection = Default,
        Reversed = BottomTop,
        RightToLeft = BottomTop,
        VDEStandard = BottomTop,
        BottomToTop = BottomTop,
        TopToBottom = TopBottom
    }
}
