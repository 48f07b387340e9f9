/*
 * Shows a PDF file under a title; the bool reports the outcome.
 */
namespace RenroFen.Services
{
    public interface IPDFService
    {
        bool VisualizePDF(string filePath, string title);
    }
}
