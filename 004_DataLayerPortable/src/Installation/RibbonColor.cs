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
    }
}
