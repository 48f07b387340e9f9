/*
 * Declares downloading a URL to local storage under a title, and removing a stored file by name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IFileDownloaderService
    {
        /// <summary>
        /// Progress and the cancellation token are optional, and the resulting string comes back
        /// from the task.
        /// </summary>
        Task<string> DownloadFileInLocalStorageAsync(string url, string title, IProgress<double> progress = null, CancellationToken cancellationToken = default(CancellationToken));

        void RemoveFileFromStorage(string fileName);
    }
}
