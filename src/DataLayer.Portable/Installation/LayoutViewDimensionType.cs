namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Whether the layout is shown in 2D or 3D.
    /// </summary>
    public enum LayoutViewDimensionType
    {
        Undefined,
        TwoD,
        ThreeD,

        // Names under which the app refers to this type, beside those above.
        Three = ThreeD,
        Two = TwoD
    }
}
