/*
 * Generates a report asynchronously from a request, and builds a generated report's URL from
 * project Guid and file name.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace RenroFen.Services
{
    public interface IReportService
    {
        Task<ReportGenerationResponse> GenerateReportAsync(ReportGenerationRequest reportGenerationRequest);
        string GetGeneratedReportURL(string projectGuid, string fileName);
    }
}
