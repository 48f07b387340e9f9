namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Plain sheet or precut label paper.
    /// </summary>
    public enum LabelingPaperType
    {
        Undefined,
        Normal,
        Precut
    }
}
