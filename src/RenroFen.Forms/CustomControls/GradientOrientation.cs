/*
 * Enumerates nine gradient orientations numbered 0 to 8, with Undefined as the zero default.
 */
namespace RenroFen.Forms.CustomControls
{
    public enum GradientOrientation
    {
        Undefined = 0,
        BottomTop = 1,
        BottomLeftTopRight = 2,
        LeftRight = 3,
        TopLeftBottomRight = 4,
        TopBottom = 5,
        TopRightBottomLeft = 6,
        RightLeft = 7,
        BottomRightTopLeft = 8
    }
}
