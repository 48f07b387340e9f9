/*
 * Download states, including paused, queued, web-view download and error.
 */
namespace RenroFen.Services
{
    public enum DownloadStatus
    {
        Undefined,
        NotDownloaded,
        Downloading,
        Paused,
        Queued,
        Downloaded,
        DownloadedWebView,
        Error
    }
}
