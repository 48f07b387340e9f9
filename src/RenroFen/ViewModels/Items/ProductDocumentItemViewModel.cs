namespace RenroFen.ViewModels.Items
{
    using System;
    using Message.Portable.Resources;
    using MvvmCross.ViewModels;
    using RenroFen.Services;

    /// <summary>
    /// ViewModel for a document type.
    /// </summary>
    public class ProductDocumentItemViewModel : MvxNotifyPropertyChanged
    {
        private string _name;
        private string _description;
        private string _file;
        /// <summary>
        /// Stored as an int, so sizes above int.MaxValue bytes cannot be held.
        /// </summary>
        private int _fileSize;
        private string _thumbnail;
        private DownloadStatus _downloadStatus;
        private string _statusLabel;
        private double _progress;
        private DateTime? _dateCreated;

        /// <summary>
        /// Gets or sets the document id.
        /// </summary>
        public int DocumentId { get; set; }

        /// <summary>
        /// Gets or sets the document name.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets or sets the document description.
        /// </summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// Gets or sets the document relative file path.
        /// </summary>
        public string File
        {
            get => _file;
            set => SetProperty(ref _file, value);
        }

        /// <summary>
        /// Gets or sets the document size.
        /// </summary>
        public int FileSize
        {
            get => _fileSize;
            set => SetProperty(ref _fileSize, value);
        }

        /// <summary>
        /// Gets or sets the thumbnail relative file path.
        /// </summary>
        public string Thumbnail
        {
            get => _thumbnail;
            set => SetProperty(ref _thumbnail, value);
        }

        /// <summary>
        /// Gets or sets the creation date of the document.
        /// </summary>
        public DateTime? DateCreated
        {
            get => _dateCreated;
            set => SetProperty(ref _dateCreated, value);
        }

        /// <summary>
        /// Gets or sets the download status of the document.
        /// </summary>
        public DownloadStatus DownloadStatus
        {
            get => _downloadStatus;

            set
            {
                // StatusLabel is derived from the status, so both are written in the same setter.
                SetProperty(ref _downloadStatus, value);

                // Each status maps to the action text the user sees next; a status not listed
                // leaves the previous label in place.
                switch (value)
                {
                    case DownloadStatus.NotDownloaded:
                        _statusLabel = AppResources.ProductDocumentsScreenDownloadOnMyDevice;
                        break;

                    case DownloadStatus.Downloading:
                        _statusLabel = AppResources.ProductDocumentsScreenDownloadInProgress;
                        break;

                    case DownloadStatus.Queued:
                        _statusLabel = AppResources.ProductDocumentsScreenWaitingForDownload;
                        break;

                    case DownloadStatus.Downloaded:
                    // A document opened in the web view counts as downloaded, so both offer
                    // deletion.
                    case DownloadStatus.DownloadedWebView:
                        _statusLabel = AppResources.ProductDocumentsScreenDeleteFromMyDevice;
                        break;

                    case DownloadStatus.Paused:
                        _statusLabel = AppResources.ProductDocumentsScreenResumeDownloading;
                        break;

                    case DownloadStatus.Error:
                        _statusLabel = AppResources.ProductDocumentsScreenDownloadFailed;
                        break;
                }

                // Raised on every set, even when the status is unchanged, so the label refresh is
                // never missed.
                RaisePropertyChanged(nameof(StatusLabel));
            }
        }

        /// <summary>
        /// Gets the current download status label.
        /// </summary>
        public string StatusLabel
        {
            // Read-only; its only source is the DownloadStatus setter, so it stays null until a
            // status is set.
            get { return _statusLabel; }
        }

        /// <summary>
        /// Gets or sets the downloading progress of the document.
        /// </summary>
        public double Progress
        {
            get => _progress;
            // The range is not checked; the view decides how to read the value.
            set => SetProperty(ref _progress, value);
        }
    }
}
