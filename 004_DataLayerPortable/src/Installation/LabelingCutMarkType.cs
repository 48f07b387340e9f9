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
        HorizontalLine = 2
    }
}
