/*
 * Declares document download management keyed by integer ids: status queries, downloads, pausing
 * and deletion, a separate download path for web-view files, and name and description sanitizing.
 */
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IDocumentService
    {
        string GetDownloadFilePath(string documentFile);

        Task<DownloadStatus> GetDownloadStatusAsync(int documentId);

        /// <summary>
        /// A download needs both the document id and a product reference, and reports its outcome
        /// as a bool.
        /// </summary>
        Task<bool> DownloadAsync(int documentId, string productReference);

        Task<bool> DownloadWebViewFileAsync(string url, System.IProgress<double> progress, System.Threading.CancellationToken token);

        void Pause(int documentId);

        /// <summary>
        /// canNotifyOnDelete is true when omitted, so a caller must pass false to suppress
        /// notification.
        /// </summary>
        Task DeleteAsync(int documentId, bool canNotifyOnDelete = true);

        Task DeleteWebViewFileAsync(int documentId);

        string SanitizeDocumentName(string documentName, string productReference);

        string SanitizeDocumentDescription(string description);
    }
}
