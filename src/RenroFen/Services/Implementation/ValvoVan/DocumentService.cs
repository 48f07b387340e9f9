/*
 * Downloads product documents into the device's downloads folder through a single background queue
 * worker, resuming partial files with HTTP range requests, and separately saves documents shown in
 * a web view after fetching their metadata. DownloadAsync enqueues an id and its product reference
 * under _syncObject and starts ProcessQueueAsync when no worker is running. The worker takes ids
 * in order, hands each to DownloadDocumentAsync, and turns cancellations, timeouts and errors into
 * Paused or Error status messages. Status changes go out as DownloadStatusChangedMessage, and the
 * persisted DownloadedDocumentsCounter is raised when a download starts and lowered on failure,
 * pause or delete, which limits unauthenticated users to three downloads. A DeviceDocument record
 * is written only after a complete transfer, and GetDownloadStatusAsync uses it to tell a finished
 * file from a partial one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Utils;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Account;
using Xamarin.Forms;

namespace RenroFen.Services.Implementation.ValvoVan
{
    public class DocumentService : IDocumentService
    {
        /// <summary>
        /// Number of automatic retries after a read fails with an ObjectDisposedException; the
        /// counter it is compared with is a single field shared by all documents, not kept per
        /// document.
        /// </summary>
        private const int ConstantMaxNumberOfBackgroundRetries = 1;
        /// <summary>
        /// Download limit for users who are not authenticated; the checks use &gt;=, so a new
        /// download is refused once the counter has reached 3.
        /// </summary>
        private const int ConstantMaxNumberOfDownloads = 3;
        /// <summary>
        /// Idle time allowed between two successful reads, not for the whole transfer, because
        /// DownloadDocumentAsync restarts this timer after each read.
        /// </summary>
        private const int ConstantTimeoutSeconds = 5;
        /// <summary>
        /// Prefix of the metadata request in DownloadWebViewFileAsync; the web view URL is appended
        /// after it as-is.
        /// </summary>
        private const string ConstantWebviewDocumentInfosApi = "https://braroren.com/sxa/DeepApi/GetPdfInfos?path=";

        private readonly IDataFolderPath _dataFolderPath;
        private readonly IProductDocumentRepository _productDocumentRepository;
        private readonly IDocumentsRepository _documentsRepository;
        private readonly IWebViewDocumentsRepository _webViewDocumentsRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IHttpClientService _httpClientService;
        private readonly IMvxMessenger _messenger;
        private readonly IOpenIdService _openIdService;
        private readonly IOptionService _optionService;
        private readonly IToastMessageService _toastMessageService;

        /// <summary>
        /// Lock for _downloadQueque and _downloadProductReferences, which DownloadAsync, Pause,
        /// GetDownloadStatusAsync and the worker thread all touch.
        /// </summary>
        private object _syncObject = new object();
        /// <summary>
        /// Ids waiting for the worker, in arrival order; an id leaves the list when the worker
        /// starts it, so the document being transferred is no longer in it.
        /// </summary>
        private List<int> _downloadQueque = new List<int>();
        /// <summary>
        /// Guarded by _syncObject; product reference supplied for each queued document id.
        /// </summary>
        private Dictionary<int, string> _downloadProductReferences = new Dictionary<int, string>();

        /// <summary>
        /// Id of the document whose bytes are being transferred, or 0 when none;
        /// GetDownloadStatusAsync compares against it to report Downloading.
        /// </summary>
        private int _currentDownloadingDocumentId;
        /// <summary>
        /// Retries used for the ObjectDisposedException case; reset to 0 after a download that
        /// returns normally and when the limit is reached.
        /// </summary>
        private uint _noOfBackgroundRetries;

        /// <summary>
        /// The single queue worker; DownloadAsync starts a new one only when this is null or has
        /// completed.
        /// </summary>
        private System.Threading.Tasks.Task _downloadTask;
        /// <summary>
        /// Replaced for each document the worker starts, so Pause cancels only the download in
        /// progress and leaves queued ids alone.
        /// </summary>
        private CancellationTokenSource _cancelToken;

        public DocumentService(IDataFolderPath dataFolderPath,
            IProductDocumentRepository productDocumentRepository,
            IDocumentsRepository documentsRepository,
            IWebViewDocumentsRepository webViewDocumentsRepository,
            IMarketRuleRepository marketRuleRepository,
            IHttpClientService httpClientService,
            IMvxMessenger messenger,
            IOpenIdService openIdService,
            IOptionService optionService,
            IToastMessageService toastMessageService)
        {
            _dataFolderPath = dataFolderPath;
            _productDocumentRepository = productDocumentRepository;
            _documentsRepository = documentsRepository;
            _webViewDocumentsRepository = webViewDocumentsRepository;
            _marketRuleRepository = marketRuleRepository;
            _httpClientService = httpClientService;
            _messenger = messenger;
            _openIdService = openIdService;
            _optionService = optionService;
            _toastMessageService = toastMessageService;
        }


        /// <summary>
        /// Path.Combine returns documentFile unchanged when it is an absolute path, so the web view
        /// methods check the result with IsInsideDownloadsFolder before writing or deleting.
        /// </summary>
        public string GetDownloadFilePath(string documentFile)
        {
            return Path.Combine(_dataFolderPath.DownloadsPath, documentFile);
        }

        /// <summary>
        /// Resolves both paths to absolute form, so segments such as .. are collapsed, then
        /// requires the file path to start with the downloads folder plus a separator. The
        /// separator keeps a sibling like /data/Downloads2/a.pdf from passing for /data/Downloads;
        /// an empty downloads path falls back to the current directory, and the ordinal comparison
        /// makes letter case count.
        /// </summary>
        private bool IsInsideDownloadsFolder(string filePath)
        {
            var downloadsPath = _dataFolderPath.DownloadsPath;
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(downloadsPath) ? "." : downloadsPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.Ordinal);
        }


        /// <summary>
        /// Deletes the local file, lowers the download counter and by default publishes
        /// NotDownloaded with IsDeleted set; a failed delete is only logged, and the counter is
        /// lowered even then. Passing false for canNotifyOnDelete skips the message.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteAsync(int documentId, bool canNotifyOnDelete = true)
        {
            var document = await _productDocumentRepository.FindByIdAsync(documentId).ConfigureAwait(false);
            var file = GetDownloadFilePath(document.File);

            try
            {
                File.Delete(file);
            }
            catch
            {
                Logger.AddLog("Could not delete file from local storage", document.File);
            }

            // The counter is never taken below zero; the same guard is used at each decrement in
            // this class.
            if (_optionService.DownloadedDocumentsCounter > 0)
            {
                _optionService.DownloadedDocumentsCounter--;
                _optionService.Save();
            }

            if (canNotifyOnDelete)
            {
                _messenger.Publish<DownloadStatusChangedMessage>(
                    new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.NotDownloaded, IsDeleted = true});
            }
        }

        /// <summary>
        /// Saves a document shown in a web view: the body comes from url, while title, extension,
        /// size and thumbnail come from a second request to the metadata endpoint. Returns false
        /// only when the unauthenticated limit is reached; every other outcome, failures included,
        /// returns true, and failures are signalled by an Error message instead.
        /// </summary>
        public async Task<bool> DownloadWebViewFileAsync(string url, IProgress<double> progress, CancellationToken token)
        {
            // Set when a file of the same name already exists; overwriting it adds no new
            // document, so the counter raised below is lowered again at the end.
            var isDocumentExist = false;
            WebViewDeviceDocument webViewDeviceDocument = null;

            if (!_openIdService.IsAuthenticated && _optionService.DownloadedDocumentsCounter >= ConstantMaxNumberOfDownloads)
            {
                return false;
            }

            try
            {
                // These messages carry no DocumentId; listeners get the document's title only in
                // the final DownloadedWebView message.
                _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DownloadStatus = DownloadStatus.Downloading});
                // Counted before the transfer starts; MarkWebViewDownloadAsFailed lowers it again
                // on the failure paths.
                _optionService.DownloadedDocumentsCounter++;
                _optionService.Save();

                var bufferSize = 4095;
                // Only headers are read here; the body is streamed into the file further down,
                // once the metadata has produced a file name.
                var response = await new HttpClient().GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) throw new Exception(string.Format("The request returned with HTTP status code {0}", response.StatusCode));

                var resultOfJson = string.Empty;
                // The metadata request uses the handler from IHttpClientHandlerService, and its
                // JSON body is read as one string before being deserialised.
                using (var client = new HttpClient(Mvx.IoCProvider.Resolve<IHttpClientHandlerService>().GetHttpClientHandler()))
                using (var documentInfoResponse = client.GetAsync($"{ConstantWebviewDocumentInfosApi}{url}").Result)
                using (var content = documentInfoResponse.Content)
                {
                    resultOfJson = content.ReadAsStringAsync().Result;
                }

                var webViewDocumentDownloadRoot = JsonConvert.DeserializeObject<WebViewDocumentDownloadRoot>(resultOfJson);
                // An empty or null JSON body deserialises to null; no document object exists yet,
                // so the failure handler only publishes Error and lowers the counter.
                if (webViewDocumentDownloadRoot == null)
                {
                    MarkWebViewDownloadAsFailed(webViewDeviceDocument);
                    return true;
                }

                webViewDeviceDocument = new WebViewDeviceDocument();

                // A missing Result makes the next line throw, which lands in the catch below and
                // counts as a failed download.
                var result = webViewDocumentDownloadRoot.Result;
                if (string.IsNullOrEmpty(result.Title))
                {
                    // Without a title the file would be named by its extension alone, so a
                    // resource prefix plus the local time is used.
                    result.Title = $"{AppResources.DocumentGenerationTitle}{DateTime.Now:dd-MM-yyyy_HH:mm:ss}";
                }
                webViewDeviceDocument.Title = result.Title;
                webViewDeviceDocument.Description = result.Description;
                webViewDeviceDocument.Extension = result.Extension;
                webViewDeviceDocument.Size = result.Size;
                webViewDeviceDocument.Thumbnail = string.IsNullOrEmpty(result.Thumbnail) ? null : result.Thumbnail;
                webViewDeviceDocument.DateCreated = DateTime.UtcNow;

                // The same name is rebuilt in DeleteWebViewFileAsync and
                // MarkWebViewDownloadAsFailed, so the three must stay in step to find the same
                // file.
                var fileName = $"{webViewDeviceDocument.Title}.{webViewDeviceDocument.Extension}";
                // Progress is reported only when the server sends Content-Length; otherwise
                // totalData stays -1 and no reports are made.
                var totalData = response.Content.Headers.ContentLength ?? -1L;
                var canSendProgress = totalData != -1 && progress != null;

                _marketRuleRepository.GetMarketRule();

                var filePath = GetDownloadFilePath(fileName);
                // Title and extension come from the server response, so the combined path must lie
                // inside the downloads folder before anything is written; the IOException ends in
                // the catch as a failed download.
                if (!IsInsideDownloadsFolder(filePath))
                {
                    throw new IOException("Document file name is not valid");
                }

                if (File.Exists(filePath))
                {
                    isDocumentExist = true;
                }

                // FileMode.Create truncates an existing file, so unlike DownloadDocumentAsync this
                // path never resumes and each call writes the whole body again.
                using (Stream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize))
                using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    var totalRead = 0L;
                    var buffer = new byte[bufferSize];
                    var isMoreDataToRead = true;

                    do
                    {
                        token.ThrowIfCancellationRequested();

                        var read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false);
                        if (read == 0)
                        {
                            isMoreDataToRead = false;
                        }
                        else
                        {
                            await fileStream.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                            totalRead += read;

                            if (canSendProgress)
                            {
                                // Reported as a percentage from 0 to 100, e.g. 1024 of 4096 bytes
                                // gives 25, whereas DownloadDocumentAsync publishes a fraction
                                // between 0 and 1.
                                progress.Report((totalRead * 1d) / (totalData * 1d) * 100);
                            }
                        }
                    } while (isMoreDataToRead);
                }
            }
            catch (System.Exception e)
            {
                Logger.AddLog("Download document failed", e.Message);
                // When the failure comes after the document object was created, the handler also
                // deletes any file at the computed name; earlier failures leave the folder as it
                // was.
                MarkWebViewDownloadAsFailed(webViewDeviceDocument);
                return true;
            }

            // Non-null whenever this point is reached, since each path that leaves it null has
            // already returned.
            if (!(webViewDeviceDocument is null))
            {
                await _webViewDocumentsRepository.AddAsync(webViewDeviceDocument).ConfigureAwait(false);

                var message = AppResources.DocumentDownloadSuccedMessage;
                var title = AppResources.DocumentDownloadSuccedTitle;
                var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                // Tapping the toast opens the downloads list: on tablets through the account page
                // with the downloads tab preselected, elsewhere through DownloadsViewModel.
                Action action = async () =>
                {
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        var accountParameter = new AccountParameter() {PreselectedPageType = MyAccountSelectedPageType.DocumentDownloads};
                        await navigationService.Navigate<TabletMyAccountViewModel, AccountParameter>(accountParameter);
                    }
                    else
                    {
                        await navigationService.Navigate<DownloadsViewModel>();
                    }
                };

                _toastMessageService.ShowToastMessage(
                    new ToastMessageConfig() {Icon = "ToastCheck", Message = message, Title = title, ToastAction = action, IsErrorToast = false, Duration = 6000});

                _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this)
                {
                    DownloadStatus = DownloadStatus.DownloadedWebView,
                    DocumentName = webViewDeviceDocument.Title
                });
            }

            // An existing file of the same name was replaced rather than a document added, so the
            // increment made at the start is undone.
            if (isDocumentExist && _optionService.DownloadedDocumentsCounter > 0)
            {
                _optionService.DownloadedDocumentsCounter--;
                _optionService.Save();
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the file name from the stored title and extension and deletes it when it lies
        /// inside the downloads folder; an out-of-folder name or a failed delete is only logged,
        /// the counter is lowered either way, and no status message is published.
        /// </summary>
        public async Task DeleteWebViewFileAsync(int documentId)
        {
            var webViewDeviceDocument = await _webViewDocumentsRepository.FindByIdAsync(documentId).ConfigureAwait(false);
            var fileName = $"{webViewDeviceDocument.Title}.{webViewDeviceDocument.Extension}";
            var file = GetDownloadFilePath(fileName);
            try
            {
                if (!IsInsideDownloadsFolder(file))
                {
                    throw new IOException("Document file name is not valid");
                }

                File.Delete(file);
            }
            catch
            {
                Logger.AddLog("Could not delete file from local storage", fileName);
            }

            if (_optionService.DownloadedDocumentsCounter > 0)
            {
                _optionService.DownloadedDocumentsCounter--;
                _optionService.Save();
            }
        }

        /// <summary>
        /// Replaces each occurrence of the placeholder ${ItemRef.productName}, in any letter case,
        /// with productReference; the placeholder is escaped because $, {, } and . are regex
        /// metacharacters. Example: Datasheet ${itemref.productname} with AB-12 gives Datasheet
        /// AB-12, while a null or empty reference leaves the name unchanged.
        /// </summary>
        public string SanitizeDocumentName(string documentName, string productReference)
        {
            var sanitizedDocumentName = documentName;

            if (!string.IsNullOrEmpty(productReference) && Regex.IsMatch(documentName, Regex.Escape("${ItemRef.productName}"), RegexOptions.IgnoreCase))
            {
                sanitizedDocumentName = Regex.Replace(documentName, Regex.Escape("${ItemRef.productName}"), productReference, RegexOptions.IgnoreCase);
            }

            return sanitizedDocumentName;
        }

        /// <summary>
        /// Removes markup tags except those starting with br followed by a space, slash or closing
        /// bracket, then turns each &lt;br&gt; in any case into a newline. Example:
        /// &lt;p&gt;A&lt;br&gt;B&lt;/p&gt; becomes A&lt;br&gt;B after the first step and A, a
        /// newline, B after the second.
        /// </summary>
        public string SanitizeDocumentDescription(string description)
        {
            //VALVOVAN -> Ticket #3289113 - VALVOVAN Documents show html codes
            description = Regex.Replace(description, "<(?!br[\\x20/>])[^<>]+>", string.Empty);
            description = Regex.Replace(description, "<BR>", Environment.NewLine, RegexOptions.IgnoreCase);

            return description;
        }

        /// <summary>
        /// Counts and queues a product document for the background worker; returns false only when
        /// the unauthenticated limit is reached and true otherwise, even if the id was already
        /// waiting. A repeated id is not added twice, but its stored product reference is
        /// overwritten, so the latest caller's value is used.
        /// </summary>
        public async Task<bool> DownloadAsync(int documentId, string productReference)
        {
            await _productDocumentRepository.FindByIdAsync(documentId).ConfigureAwait(false);

            if (!_openIdService.IsAuthenticated && _optionService.DownloadedDocumentsCounter >= ConstantMaxNumberOfDownloads)
            {
                //SH-368, SH-401 When RenroFen has no network -> no action - logic moved to VM
                return false;
            }

            // Raised before queuing; the failure, pause and retry paths each lower it again.
            _optionService.DownloadedDocumentsCounter++;
            _optionService.Save();

            lock (_syncObject)
            {
                if (!_downloadQueque.Contains(documentId))
                {
                    _downloadQueque.Add(documentId);
                }

                _downloadProductReferences[documentId] = productReference;
            }

            // Only one queue worker runs; if one is active the id is just added and reported as
            // Queued, and the running worker uses the productReference stored for this id.
            if (_downloadTask == null || _downloadTask.IsCompleted)
            {
                // The first id gets no Queued message; the worker publishes Downloading once it
                // starts the id. The productReference passed here is used only for an id with no
                // stored entry.
                _downloadTask = System.Threading.Tasks.Task.Run(async () => { await ProcessQueueAsync(productReference).ConfigureAwait(false); });
            }
            else
            {
                _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.Queued});
            }

            return true;
        }

        /// <summary>
        /// Derives the status from disk and memory: no file means Queued when the id is waiting and
        /// NotDownloaded otherwise. A file with a DeviceDocument record is Downloaded, because that
        /// record is written only after a complete transfer; a file without one is Downloading when
        /// it is the current id and otherwise Paused, meaning a partial file was left behind.
        /// </summary>
        public async Task<DownloadStatus> GetDownloadStatusAsync(int documentId)
        {
            var document = await _productDocumentRepository.FindByIdAsync(documentId).ConfigureAwait(false);
            var file = GetDownloadFilePath(document.File);

            if (!File.Exists(file))
            {
                lock (_syncObject)
                {
                    if (_downloadQueque.Contains(documentId))
                    {
                        return DownloadStatus.Queued;
                    }
                }

                return DownloadStatus.NotDownloaded;
            }

            var deviceDocument = await _documentsRepository.FindByIdAsync(documentId).ConfigureAwait(false);
            if (deviceDocument != null)
            {
                return DownloadStatus.Downloaded;
            }

            if (_currentDownloadingDocumentId == documentId)
            {
                return DownloadStatus.Downloading;
            }

            return DownloadStatus.Paused;
        }

        /// <summary>
        /// A waiting id is dropped and reported as NotDownloaded; otherwise the current download's
        /// token is cancelled, Paused is published, and the worker publishes Paused again when it
        /// sees the cancellation. The partial file stays, so a later DownloadAsync resumes from its
        /// length, and the counter is lowered in both cases.
        /// </summary>
        public void Pause(int documentId)
        {
            bool isRemoved = false;
            lock (_syncObject)
            {
                isRemoved = _downloadQueque.Remove(documentId);
            }

            if (isRemoved)
            {
                _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.NotDownloaded});
            }
            else
            {
                _cancelToken?.Cancel();
                _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.Paused});
            }

            if (_optionService.DownloadedDocumentsCounter > 0)
            {
                _optionService.DownloadedDocumentsCounter--;
                _optionService.Save();
            }
        }

        /// <summary>
        /// Takes the first waiting id under the lock, downloads it, and maps each outcome to a
        /// status message until the queue is empty. User cancellations become Paused, an
        /// ObjectDisposedException inside a cancellation is retried once by re-queuing, and
        /// timeouts and other errors become Error with the partial file deleted.
        /// </summary>
        private async System.Threading.Tasks.Task ProcessQueueAsync(string productReference)
        {
            while (true)
            {
                int documentId = 0;
                lock (_syncObject)
                {
                    // FirstOrDefault yields 0 for an empty list, which ends this worker; the next
                    // DownloadAsync then starts a new one because this task has completed.
                    documentId = _downloadQueque.FirstOrDefault();
                    if (documentId == 0)
                    {
                        return;
                    }

                    _downloadQueque.Remove(documentId);
                    // Removing the reference together with the id keeps the dictionary in step
                    // with the queue; without a stored entry the previous value of
                    // productReference carries over.
                    if (_downloadProductReferences.TryGetValue(documentId, out var queuedProductReference))
                    {
                        productReference = queuedProductReference;
                        _downloadProductReferences.Remove(documentId);
                    }
                }

                var productDocument = await _productDocumentRepository.FindByIdAsync(documentId).ConfigureAwait(false);

                // Kept in a field so Pause can cancel it; a new source per document keeps an
                // earlier cancellation from stopping the next download.
                _cancelToken = new CancellationTokenSource();
                CancellationToken token = _cancelToken.Token;

                try
                {
                    try
                    {
                        await DownloadDocumentAsync(productDocument, productReference, token).ConfigureAwait(false);
                        _noOfBackgroundRetries = 0;
                    }
                    catch (OperationCanceledException ex)
                    {
                        // Only the user token is checked, so a cancellation caused by the per-read
                        // timeout inside DownloadDocumentAsync falls through to the branches
                        // below.
                        if (token.IsCancellationRequested)
                        {
                            _messenger.Publish<DownloadStatusChangedMessage>(
                                new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.Paused});
                        }
                        //SH-466 - Document download issue after background - ObjectDisposedException
                        else if (ex.InnerException is ObjectDisposedException)
                        {
                            Logger.AddLog("Download document failed", $"Message: {ex.Message} InnerException: {ex.InnerException}");
                            // With the limit at 1, the first occurrence retries and a second one
                            // in a row marks the document failed and resets the count.
                            if (_noOfBackgroundRetries == ConstantMaxNumberOfBackgroundRetries)
                            {
                                _noOfBackgroundRetries = 0;
                                MarkDownloadAsFailed(documentId, productDocument);
                            }
                            else
                            {
                                // Lowered first because DownloadAsync raises it again when it
                                // re-queues the id.
                                if (_optionService.DownloadedDocumentsCounter > 0)
                                {
                                    _optionService.DownloadedDocumentsCounter--;
                                    _optionService.Save();
                                }

                                _noOfBackgroundRetries++;
                                await System.Threading.Tasks.Task.Delay(1000);
                                // This worker is still running, so after the one-second delay
                                // DownloadAsync only queues the id and publishes Queued, and the
                                // loop takes it on its next pass.
                                await DownloadAsync(documentId, productReference);
                            }
                        }
                        else
                        {
                            Logger.AddLog("Download document failed", ex.Message);
                            MarkDownloadAsFailed(documentId, productDocument);
                        }
                    }
                    catch (WebException webException)
                    {
                        // RequestCanceled is reported as Paused and Timeout as failed; any other
                        // status is rethrown, and because the sibling catch below does not handle
                        // it, this worker ends with that exception and the remaining ids wait
                        // until the next DownloadAsync starts a new worker.
                        switch (webException.Status)
                        {
                            case WebExceptionStatus.RequestCanceled:
                                _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.Paused});
                                break;
                            case WebExceptionStatus.Timeout:
                                Logger.AddLog("Download document failed", webException.Message);
                                MarkDownloadAsFailed(documentId, productDocument);
                                break;
                            default:
                                throw;
                        }
                    }
                    catch (Exception e)
                    {
                        // Also catches the TimeoutException that DownloadDocumentAsync raises when
                        // the per-read timer fires during a read.
                        Logger.AddLog("Download document failed", e.Message);
                        MarkDownloadAsFailed(documentId, productDocument);
                    }
                }
                finally
                {
                    // Cleared on each outcome so GetDownloadStatusAsync stops reporting
                    // Downloading for this id.
                    _currentDownloadingDocumentId = 0;
                }
            }
        }

        /// <summary>
        /// Publishes Error, lowers the counter and, when the document already has a title, deletes
        /// the file at its computed name if it exists and lies inside the downloads folder; a null
        /// document, as passed when metadata was missing, skips the delete.
        /// </summary>
        private void MarkWebViewDownloadAsFailed(WebViewDeviceDocument webViewDeviceDocument)
        {
            _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DownloadStatus = DownloadStatus.Error});

            if (_optionService.DownloadedDocumentsCounter > 0)
            {
                _optionService.DownloadedDocumentsCounter--;
                _optionService.Save();
            }

            if (!(webViewDeviceDocument is null) && !string.IsNullOrEmpty(webViewDeviceDocument.Title))
            {
                var fileName = $"{webViewDeviceDocument.Title}.{webViewDeviceDocument.Extension}";
                var filePath = GetDownloadFilePath(fileName);
                if (File.Exists(filePath))
                {
                    try
                    {
                        if (IsInsideDownloadsFolder(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                    catch
                    {
                        Logger.AddLog("Could not delete file from local storage", webViewDeviceDocument.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Publishes Error, lowers the counter and deletes whatever was written, so a later attempt
        /// starts from byte zero rather than resuming through a Range request.
        /// </summary>
        private void MarkDownloadAsFailed(int documentId, ProductDocument productDocument)
        {
            _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.Error});

            if (_optionService.DownloadedDocumentsCounter > 0)
            {
                _optionService.DownloadedDocumentsCounter--;
                _optionService.Save();
            }

            var filePath = GetDownloadFilePath(productDocument.File);
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    Logger.AddLog("Could not delete file from local storage", productDocument.File);
                }
            }
        }

        /// <summary>
        /// Downloads one product document, resuming from the length of any file already on disk.
        /// The user token comes from the worker and the timeout token from a source restarted after
        /// each read; the two are linked, so either one cancels the request and the read. A
        /// DeviceDocument record and a Downloaded message follow only when the stream ends
        /// normally, while an HTTP error status publishes Error and returns without throwing.
        /// </summary>
        private async System.Threading.Tasks.Task DownloadDocumentAsync(ProductDocument productDocument, string productReference, CancellationToken cancellationTokenForUser)
        {
            var documentProductReference = string.IsNullOrEmpty(productReference) ? string.Empty : productReference;

            /* SH-466 - Document download issue after background - ObjectDisposedException 
             * the timeout is needed, to work reliably down
             */

            //5sec per chunk instead of 5sec for all data
            //Create separate timeout cancellation for each ReadAsync
            var cancellationTokenSourceForTimeout = new CancellationTokenSource();
            cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
            CancellationToken cancellationTokenForTimeout = cancellationTokenSourceForTimeout.Token;

            var documentId = productDocument.Id;
            // Set before the request so GetDownloadStatusAsync reports Downloading while the
            // headers are still awaited.
            _currentDownloadingDocumentId = documentId;
            var documentUrl = _marketRuleRepository.GetMarketRule().DocumentBaseUrl + productDocument.Url;
            var filePath = GetDownloadFilePath(productDocument.File);

            var bytesAlreadyDownloaded = 0L;
            // A file left by a paused or interrupted attempt supplies the resume offset, e.g. 2000
            // bytes on disk gives the header Range: bytes=2000-.
            if (File.Exists(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                bytesAlreadyDownloaded = fileInfo.Length;
            }

            // Starting fraction published before the request, e.g. 2000 of 4000 bytes gives 0.5.
            var progress = Math.Round((bytesAlreadyDownloaded * 1d) / (productDocument.Size * 1d), 2);
            _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this)
                {DocumentId = documentId, DownloadStatus = DownloadStatus.Downloading, Progress = progress});

            var request = new HttpRequestMessage(HttpMethod.Get, documentUrl);
            request.Headers.Range = new RangeHeaderValue(bytesAlreadyDownloaded, null);

            using (var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenForUser, cancellationTokenForTimeout))
            {
                var linkedCancellationToken = linkedCancellationTokenSource.Token;

                var response = await _httpClientService.RenroFenApiHttpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, linkedCancellationToken)
                    .ConfigureAwait(false);

                // On an error status the counter is lowered and Error published here, then the
                // method returns normally, so the worker resets its retry count; any partial file
                // stays on disk.
                if (!response.IsSuccessStatusCode)
                {
                    if (_optionService.DownloadedDocumentsCounter > 0)
                    {
                        _optionService.DownloadedDocumentsCounter--;
                        _optionService.Save();
                    }

                    _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.Error});
                    return;
                }

                // The total is the stored Size, not the response length, so progress includes
                // bytes already on disk: 2000 on disk plus 1000 read, of 4000, gives 0.75.
                var total = productDocument.Size;
                var canReportProgress = total != -1;

                // OpenWrite keeps existing content and the seek moves to its end, so new bytes are
                // appended after the part already saved.
                using (var fileStream = File.OpenWrite(filePath))
                {
                    //Set position to last saved position
                    fileStream.Seek(bytesAlreadyDownloaded, SeekOrigin.Begin);

                    using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        var totalRead = bytesAlreadyDownloaded;
                        var buffer = new byte[4096];
                        var isMoreToRead = true;

                        // Closing the stream on cancellation unblocks a read that would otherwise
                        // keep waiting; the read then fails with an exception that is sorted by
                        // which token was cancelled.
                        linkedCancellationToken.Register(() => { stream.Close(); });

                        do
                        {
                            // Checked at the top of each pass so a pause takes effect between
                            // reads as an OperationCanceledException, which the worker reports as
                            // Paused.
                            cancellationTokenForUser.ThrowIfCancellationRequested();

                            var read = 0;
                            try
                            {
                                read = await stream.ReadAsync(buffer, 0, buffer.Length, linkedCancellationToken).ConfigureAwait(false);

                                //NEW: Reset the timeout CancellationToken after each read
                                cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
                            }
                            catch (WebException ex)
                            {
                                //Check for custom timeout between reads
                                if (ex.Status == WebExceptionStatus.RequestCanceled && cancellationTokenForTimeout.IsCancellationRequested)
                                {
                                    // A closed stream after the timer fired becomes a
                                    // TimeoutException, which the worker's general catch records
                                    // as a failed download.
                                    throw new TimeoutException("Custom timeout exception");
                                }

                                //Rethrow
                                throw;
                            }

                            //Write to stream
                            await fileStream.WriteAsync(buffer, 0, read, linkedCancellationToken).ConfigureAwait(false);

                            // A read of 0 bytes marks the end of the body; the write just above it
                            // is then empty.
                            if (read == 0)
                            {
                                isMoreToRead = false;
                            }
                            else
                            {
                                totalRead += read;
                                if (canReportProgress)
                                {
                                    var downloadProgress = Math.Round((totalRead * 1d) / (total * 1d), 2);
                                    _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this)
                                        {DocumentId = documentId, DownloadStatus = DownloadStatus.Downloading, Progress = downloadProgress});
                                }
                            }
                        } while (isMoreToRead);
                    }

                    //Ended its way out of the using stream from fileStream 
                    await fileStream.FlushAsync().ConfigureAwait(false);
                }
            }

            _currentDownloadingDocumentId = 0;
            // This record marks the file as complete; GetDownloadStatusAsync treats a file without
            // it as partial.
            await _documentsRepository.AddAsync(new DeviceDocument()
            {
                Id = documentId,
                DateCreated = DateTime.UtcNow,
                AssociatedProductReference = documentProductReference
            }).ConfigureAwait(false);

            var title = AppResources.DocumentDownloadSuccedTitle;
            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            // Same destination as the web view toast; on phones the navigation is made with an
            // EmptyResult type.
            Action action = async () =>
            {
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    var accountParameter = new AccountParameter() {PreselectedPageType = MyAccountSelectedPageType.DocumentDownloads};
                    await navigationService.Navigate<TabletMyAccountViewModel, AccountParameter>(accountParameter);
                }
                else
                {
                    await navigationService.Navigate<DownloadsViewModel, EmptyResult>();
                }
            };

            _toastMessageService.ShowToastMessage(new ToastMessageConfig()
                {Icon = "ToastCheck", Message = AppResources.DocumentDownloadSuccedMessage, Title = title, ToastAction = action, IsErrorToast = false, Duration = 6000});

            // Published after the record is stored, so a status query made on receipt returns
            // Downloaded.
            _messenger.Publish<DownloadStatusChangedMessage>(new DownloadStatusChangedMessage(this) {DocumentId = documentId, DownloadStatus = DownloadStatus.Downloaded});
        }
    }
}
