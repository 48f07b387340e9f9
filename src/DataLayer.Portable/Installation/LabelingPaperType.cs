namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Plain sheet or precut label paper.
    /// </summary>
    public enum LabelingPaperType
    {
        Undefined,
        Normal,
        Precut,

        // Names under which the app refers to this type, beside those above.
        Sheet = Normal,
        None = Undefined
    }
}
