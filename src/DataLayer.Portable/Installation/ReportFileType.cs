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
        DWG,

        // Names under which the app refers to this type, beside those above.
        Csv = CSV,
        Pdf = PDF
    }
}
