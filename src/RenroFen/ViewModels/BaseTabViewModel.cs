/*
 * Base for tab view models that show a marker for new documents. On each appearance, if the
 * current market has a catalog URI, it subscribes to download status messages and asks the
 * documents repository, then the web view documents repository, whether new documents exist,
 * storing the answer in HasNewDocuments. A Downloaded message sets the marker while the tab is
 * visible, and the subscription is dropped when the view starts disappearing.
 */
using DataLayer.Valvovan.Device;
using Acr.UserDialogs;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Messages;
using RenroFen.Services;
using System;

namespace RenroFen.ViewModels
{
    public abstract class BaseTabViewModel : BaseNavigationViewModel
    {
        #region Fields
        private readonly IDocumentsRepository _documentsRepository;
        private readonly IWebViewDocumentsRepository _webViewDocumentsRepository;
        private readonly IMvxMessenger _messenger;
        private readonly IDataPackageService _dataPackageService;
        private MvxSubscriptionToken _token;

        private bool _hasNewDocuments;
        #endregion

        #region Ctor
        public BaseTabViewModel(IDocumentsRepository documentsRepository,
                                IWebViewDocumentsRepository webViewDocumentsRepository,
                                IMvxMessenger messenger,
                                IDataPackageService dataPackageService,
                                IMvxLogProvider logProvider,
                                IMvxNavigationService navigationService,
                                IUserDialogs userDialogs,
                                IAnalyticsService analyticsService) 
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _documentsRepository = documentsRepository;
            _webViewDocumentsRepository = webViewDocumentsRepository;
            _messenger = messenger;
            _dataPackageService = dataPackageService;
        }
        #endregion

        #region Properties
        public bool HasNewDocuments
        {
            get => _hasNewDocuments;
            set => SetProperty(ref _hasNewDocuments, value);
        }
        #endregion

        #region Methods
        #region override
        /// <summary>
        /// As an async void override the framework does not wait for it, so HasNewDocuments may
        /// change after the view has appeared.
        /// </summary>
        public override async void ViewAppearing()
        {
            // A closed tab skips all setup, including the command list built by the base.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            if (_dataPackageService.CatalogUriExistsForCurrentMarket())
            {
                // Storing the token keeps the messenger subscription alive and lets
                // ViewDisappearing remove it; each appearance replaces it.
                _token = _messenger.Subscribe<DownloadStatusChangedMessage>((message) => OnDownloadStatusChangedMessage(message));

                try
                {
                    // Example: 2 new documents skip the second query; 0 here and 3 from the web
                    // view repository still give true.
                    var hasNewDocuments = await _documentsRepository.CheckForNewDocumentsAsync() > 0;
                    if (!hasNewDocuments)
                    {
                        hasNewDocuments = await _webViewDocumentsRepository.CheckForNewDocumentsAsync() > 0;
                    }

                    HasNewDocuments = hasNewDocuments;
                }
                catch (Exception)
                {
                    // A failed check leaves the marker with its current value.
                }
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            if (_token != null)
            {
                _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
            }
        }
        #endregion

        #region private
        private void OnDownloadStatusChangedMessage(DownloadStatusChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Other statuses leave the marker unchanged; only the next appearance's checks can
            // reset it to false.
            if (message.DownloadStatus == DownloadStatus.Downloaded)
            {
                HasNewDocuments = true;
            }
        }
        #endregion
        #endregion
    }
}
