/*
 * Result-returning counterpart of the tab base: it keeps HasNewDocuments up to date for a tab view
 * model that can hand a result back when it closes. Each appearance of an open view model builds
 * the commands through the base, then, only for a market with a catalog URI, subscribes to
 * download status messages and queries two repositories for new documents. Disappearing removes
 * the subscription.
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
    public abstract class BaseTabViewModelResult<TResult> : BaseNavigationViewModelResult<TResult>
        where TResult : class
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
        public BaseTabViewModelResult(IDocumentsRepository documentsRepository,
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
        /// Being async void, it returns to the framework at the first await; errors from the checks
        /// are swallowed below.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            if (_dataPackageService.CatalogUriExistsForCurrentMarket())
            {
                // The stored token holds the subscription and is what ViewDisappearing passes to
                // Unsubscribe.
                _token = _messenger.Subscribe<DownloadStatusChangedMessage>((message) => OnDownloadStatusChangedMessage(message));

                try
                {
                    // The web view repository is asked only when the first one reports no new
                    // documents; a count above zero from either gives true.
                    var hasNewDocuments = await _documentsRepository.CheckForNewDocumentsAsync() > 0;
                    if (!hasNewDocuments)
                    {
                        hasNewDocuments = await _webViewDocumentsRepository.CheckForNewDocumentsAsync() > 0;
                    }

                    // Only reached when both calls succeed; an exception skips this assignment.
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
                _messenger?.Unsubscribe<DownloadStatusChangedMessage>(_token);
            }
        }
        #endregion

        #region private
        /// <summary>
        /// A null message is ignored. Only Downloaded sets the marker; it is never cleared here.
        /// </summary>
        private void OnDownloadStatusChangedMessage(DownloadStatusChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            if (message.DownloadStatus == DownloadStatus.Downloaded)
            {
                HasNewDocuments = true;
            }
        }
        #endregion
        #endregion
    }
}
