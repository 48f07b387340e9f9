/*
 * Downloads a file over HTTP into the app's local storage, and deletes stored files.
 * DownloadFileInLocalStorageAsync picks a subfolder from the title's extension. It then calls
 * DownloadFileAsync, which buffers the whole response body in memory while reporting percent
 * progress. Finally it writes that buffer to a file named by the title and returns the file's
 * path. Each request carries an Accept-Language header taken from the option service's data
 * culture, and RemoveFileFromStorage looks only inside the pdf subfolder.
 */
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

using IOFile = System.IO.File;
using IOPath = System.IO.Path;

namespace RenroFen.Services.Implementation.Download
{
    public class FileDownloaderService : IFileDownloaderService
    {
        /// <summary>
        /// Subfolder for titles that have no dot, and so no extension.
        /// </summary>
        private const string ConstantOtherFolder = "other";
        /// <summary>
        /// The only subfolder that RemoveFileFromStorage searches.
        /// </summary>
        private const string ConstantPDF = "pdf";

        private readonly IOptionService _optionService;
        private readonly IDataFolderPath _dataFolderPath;

        public FileDownloaderService(IOptionService optionService, IDataFolderPath dataFolderPath)
        {
            _optionService = optionService;
            _dataFolderPath = dataFolderPath;
        }

        public async Task<string> DownloadFileInLocalStorageAsync(
            string url,
            string title,
            IProgress<double> progress,
            CancellationToken cancellationToken = default)
        {
            string? extension = null;
            // The text after the last dot, lowercased, names the subfolder: "Report.PDF" goes to
            // "pdf", "a.b.txt" goes to "txt", and "report" leaves extension null.
            var split = title.Split('.');
            if (split is not null && split.Length > 1)
            {
                extension = split.Last().ToLowerInvariant();
            }

            var rootPath = IOPath.Combine(_dataFolderPath.LocalStorageFolderPath, extension ?? ConstantOtherFolder);
            // CreateDirectory does nothing if the folder already exists, so repeated downloads
            // reuse it.
            System.IO.Directory.CreateDirectory(rootPath);

            var filePath = IOPath.Combine(rootPath, title);

            // The title is the file name, and FileMode.Create overwrites any earlier file with
            // that name in the same subfolder.
            using (var downloadStream = await DownloadFileAsync(url, progress, cancellationToken).ConfigureAwait(false))
            using (var fileStream = IOFile.Open(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                // The download loop leaves the memory stream's position at its end; without this
                // rewind CopyToAsync would copy nothing.
                downloadStream.Position = 0;
                await downloadStream.CopyToAsync(fileStream).ConfigureAwait(false);
            }

            return filePath;
        }

        public void RemoveFileFromStorage(string fileName)
        {
            // The path is root/pdf/fileName, and a missing file is silently ignored.
            var filePath = IOPath.Combine(_dataFolderPath.LocalStorageFolderPath, ConstantPDF, fileName);
            if (IOFile.Exists(filePath))
            {
                IOFile.Delete(filePath);
            }
        }

        private async Task<System.IO.Stream> DownloadFileAsync(
            string url,
            IProgress<double> progress,
            CancellationToken token)
        {
            using (var client = new HttpClient())
            {
                var stringWithQualityHeaderValue = new StringWithQualityHeaderValue(_optionService.DataCultureInfo.Culture);
                client.DefaultRequestHeaders.AcceptLanguage.Add(stringWithQualityHeaderValue);

                // ResponseHeadersRead lets GetAsync return once the headers arrive, so the body is
                // read piece by piece below and progress can be reported as it goes.
                using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                {
                    var resultStream = new System.IO.MemoryStream();

                    if (!response.IsSuccessStatusCode)
                    {
                        // A non-success status throws before any of the body is read, with the
                        // status code in the message.
                        throw new Exception(string.Format("The request returned with HTTP status code {0}", response.StatusCode));
                    }

                    // Without a Content-Length header, total is -1 and no progress is reported; a
                    // null progress also turns reporting off.
                    long total = response.Content.Headers.ContentLength ?? -1L;
                    bool canReportProgress = total != -1 && progress != null;

                    using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        long totalRead = 0L;
                        byte[] buffer = new byte[4096];
                        bool isMoreToRead = true;

                        do
                        {
                            token.ThrowIfCancellationRequested();

                            // A read of 0 marks the end of the stream; writing zero bytes just
                            // before that check changes nothing.
                            int read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false);

                            await resultStream.WriteAsync(buffer, 0, read, token).ConfigureAwait(false);

                            if (read == 0)
                            {
                                isMoreToRead = false;
                            }
                            else
                            {
                                totalRead += read;

                                if (canReportProgress)
                                {
                                    // Reports the percent of bytes read: 2048 of 8192 gives 25,
                                    // and the value reaches 100 once every announced byte has
                                    // arrived.
                                    progress.Report((totalRead * 1d) / (total * 1d) * 100);
                                }
                            }
                        } while (isMoreToRead);

                        // Return the result as a .net stream
                        return resultStream;
                    }
                }
            }
        }
    }
}
