/*
 * Wraps the response of a report generation so its results can be shown.
 */
using DataLayer.Portable.Infrastructure;

namespace RenroFen.Parameters
{
    public class ReportGenerationResultsParameter
    {
        public ReportGenerationResponse ReportGenerationResponse { get; set; }
    }
}
