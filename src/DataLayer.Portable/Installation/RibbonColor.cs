namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents available colors for ribbons.
    /// </summary>
    public enum RibbonColor
    {
        /// <summary>
        /// The four ribbon colours are numbered per residual current device; Undefined is zero.
        /// </summary>
        Undefined,
        ColorRccb1,
        ColorRccb2,
        ColorRccb3,
        ColorRccb4,

        // Names under which the app refers to this type, beside those above.
        Blue = 5,
        Rccb1 = ColorRccb1,
        Rccb2 = ColorRccb2,
        Rccb3 = ColorRccb3,
        Rccb4 = ColorRccb4
    }
}
