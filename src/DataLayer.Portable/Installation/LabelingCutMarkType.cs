using System;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Flags enum: Cross | HorizontalLine gives 3 for both marks; Undefined is 0, meaning none.
    /// </summary>
    [Flags]
    public enum LabelingCutMarkType
    {
        Undefined,
        Cross = 1,
        HorizontalLine = 2,

        // Names under which the app refers to this type, beside those above.
        PrintEnclosureDimensions = 4,
        Vertical = Cross,
        CropMarks = Cross,
        Horizontal = HorizontalLine,
        HorizontalLines = HorizontalLine,
        None = Undefined
    }
}
