/*
 * Result of a project download: the project data string, an error type, and a flag telling whether
 * an error occurred.
 */
namespace RenroFen.Models.MeterBoard
{
    public class ProjectDownloadResponse
    {
        public ProjectDownloadResponse()
        {
        }

        public string ProjectData { get; set; }
        public Parameters.MeterBoardOpenProjectErrorType ErrorMessage { get; set; }
        public bool HasError { get; set; }
    }
}
