namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Output formats available for reports.
    /// </summary>
    public enum ReportFileType
    {
        Undefined,
        PDF,
        CSV,
        Excel,
        DWG
    }
}
