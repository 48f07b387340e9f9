/*
 * Drives a home-tab web page that can open links in a separate web view, download documents and
 * show download status as toasts. Prepare sets the starting Url and PageTitle. ViewAppearing
 * checks connectivity and subscribes to download status messages, and ViewDisappearing drops that
 * subscription again. The download command first secures storage write permission, then feeds
 * progress into ProgressValue through ReportProgress while IsDownloading is true, and offers a
 * login when the document service returns false. The bound commands are created in SetupCommands
 * and all use the base CanExecute.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Attributes;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Account;
using RenroFen.Utils;
using Message.Portable.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace RenroFen.ViewModels
{
    [TabType(TabType = TabType.Home)]
    public class IntegratedWebViewViewModel : BaseNavigationViewModel<WebBrowserUrlParameter, EmptyResult>
    {
        private readonly IMvxMessenger _messenger;
        private readonly IDocumentService _documentService;
        private readonly IOpenIdService _openIdService;
        private readonly IToastMessageService _toastMessageService;
        
        private ICommand _openLinkCommand;
        private ICommand _tryReloadingPageCommand;
        private ICommand _downloadDocumentCommand;
        private ICommand _goToDownloadsCommand;
        /// <summary>
        /// Holds the current download status subscription; it is replaced whenever the page
        /// subscribes again and is passed to Unsubscribe when the page disappears.
        /// </summary>
        private MvxSubscriptionToken _token;

        private string _url;
        private string _pageTitle;
        private double _progressValue;
        private bool _isDownloading;
        /// <summary>
        /// Both flags start true, so the page counts as online and loading until a check or the
        /// view changes them.
        /// </summary>
        private bool _hasInternetConnection = true;
        private bool _isDataLoading = true;

        public IntegratedWebViewViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IDocumentService documentService, IUserDialogs userDialogs, IAnalyticsService analyticsService,
            IMvxMessenger messenger, IOpenIdService openIdService, IToastMessageService toastMessageService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _documentService = documentService;
            _messenger = messenger;
            _openIdService = openIdService;
            _toastMessageService = toastMessageService;
        }

        /// <summary>
        /// Plain property with no change notification; it is true between ViewAppeared and
        /// ViewDisappearing, and is also set after returning from the downloads navigation.
        /// </summary>
        public bool IsPageVisible { get; set; }

        public ICommand TryReloadingPageCommand
        {
            get => _tryReloadingPageCommand;
            set => SetProperty(ref _tryReloadingPageCommand, value);
        }

        public ICommand OpenLinkCommand
        {
            get => _openLinkCommand;
            set => SetProperty(ref _openLinkCommand, value);
        }

        public ICommand GoToDownloadsCommand
        {
            get => _goToDownloadsCommand;
            set => SetProperty(ref _goToDownloadsCommand, value);
        }

        public bool HasInternetConnection
        {
            get => _hasInternetConnection;
            set => SetProperty(ref _hasInternetConnection, value);
        }

        public bool IsDataLoading
        {
            get => _isDataLoading;
            set => SetProperty(ref _isDataLoading, value);
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        public bool IsDownloading
        {
            get => _isDownloading;
            set => SetProperty(ref _isDownloading, value);
        }

        public double ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }

        public ICommand DownloadDocumentCommand
        {
            get => _downloadDocumentCommand;
            set => SetProperty(ref _downloadDocumentCommand, value);
        }

        /// <summary>
        /// The parameter must not be null, since both of its properties are read directly.
        /// </summary>
        public override void Prepare(WebBrowserUrlParameter parameter)
        {
            Url = parameter.Url;
            PageTitle = parameter.PageTitle;
        }

        public override void ViewAppearing()
        {
            // Once the view model is closed, the connectivity check and the subscription are both
            // skipped, so a page that appears while closing does not subscribe again.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // Runs without being awaited and with showFailureMessage false, so here it only
            // updates HasInternetConnection and never shows the alert or closes the page.
            CheckInternetConnectionAsync();

            // Subscribed on every appearing and dropped on disappearing, so status toasts only
            // show while this page is on screen; any earlier subscription is removed first, so
            // only one is active.
            if (_token != null) _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
            _token = _messenger.Subscribe<DownloadStatusChangedMessage>((message) =>
            {
                OnDownloadStatusChangedMessage(message);
            });
        }

        public override void ViewAppeared()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();

            IsPageVisible = true;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            IsPageVisible = false;
            // Drops the subscription taken in ViewAppearing, so status toasts stop while another
            // page covers this one.
            _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
        }

        public async Task CheckInternetConnectionAsync(bool showFailureMessage = false)
        {
            // Only NetworkAccess.Internet counts as connected; limited, local or constrained
            // access all set HasInternetConnection to false.
            HasInternetConnection = Connectivity.NetworkAccess == NetworkAccess.Internet;

            // The alert and the close happen only when the device is offline and the caller asked
            // for a message; TryReloadingPageCommand passes false, so a reload just refreshes the
            // flag.
            if (!HasInternetConnection & showFailureMessage)
            {
                await UserDialogs.AlertAsync(AppResources.GlobalNetworkError, null, AppResources.GlobalClose);

                await OnCloseCommandAsync();
            }
        }

        /// <summary>
        /// Called by the Progress&lt;double&gt; built in StartDownloadAsync, which posts each
        /// report to the synchronization context that was current when it was created.
        /// </summary>
        internal void ReportProgress(double value)
        {
            ProgressValue = value;
        }

        protected override void SetupCommands()
        {
            base.SetupCommands();

            OpenLinkCommand = new MvxAsyncCommand<string>(OpenLinkAsync, CanExecute);
            TryReloadingPageCommand = new MvxAsyncCommand(() => CheckInternetConnectionAsync(false), CanExecute);
            DownloadDocumentCommand = new MvxAsyncCommand<string>(StartDownloadAsync, CanExecute);
            GoToDownloadsCommand = new MvxAsyncCommand(OnGoToDownloadsCommandAsync, CanExecute);
        }

        private async Task OpenLinkAsync(string url)
        {
            // Opens the link in the separate WebViewViewModel with only Url set, so that page gets
            // no PageTitle.
            await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(new WebBrowserUrlParameter { Url = url });
        }

        private async Task StartDownloadAsync(string fileUrl)
        {
            // Without storage write permission the download is abandoned before IsDownloading is
            // set, so no progress state changes.
            if (!await CheckHasPermissionAsync())
            {
                return;
            }

            var progress = new Progress<double>(ReportProgress);

            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            IsDownloading = true;

            // A false result is treated as needing a login: the user is asked to confirm, and on
            // confirm the OpenID login starts, all while IsDownloading is still true.
            var loginSuccess = await _documentService.DownloadWebViewFileAsync(fileUrl, progress, cancellationTokenSource.Token);

            if (!loginSuccess)
            {
                if (await UserDialogs.ConfirmAsync(AppResources.ProductDocumentsScreenLoginRequest, null, AppResources.ProductDocumentsScreenLogin, AppResources.GlobalCancel))
                {
                    await _openIdService.LoginAsync();
                }
            }

            IsDownloading = false;
        }

        /// <summary>
        /// Returns true when storage write is already granted or is granted on request. When the
        /// request is refused, the settings prompt appears only if the status before asking was
        /// Denied. For example, an Unknown status that is then refused returns false with no
        /// prompt, while an earlier Denied leads to the question and, on yes, to the app settings
        /// screen.
        /// </summary>
        private async Task<bool> CheckHasPermissionAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (status != PermissionStatus.Granted)
            {
                if (await Permissions.RequestAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
                {
                    if (status == PermissionStatus.Denied)
                    {
                        if (await UserDialogs.AskSimpleQuestion(AppResources.ProductDocumentsScreenNoRightsForStorage))
                        {
                            AppInfo.ShowSettingsUI();
                        }
                    }

                    return false;
                }
            }

            return true;
        }

        private async Task OnGoToDownloadsCommandAsync()
        {
            // Tablets open the account page preselected on document downloads, and other devices
            // open the standalone downloads page.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                var accountParameter = new AccountParameter { PreselectedPageType = MyAccountSelectedPageType.DocumentDownloads };

                await NavigationService.Navigate<TabletMyAccountViewModel, AccountParameter>(accountParameter);
            }
            else
            {
                await NavigationService.Navigate<DownloadsViewModel, EmptyResult>();
            }
            
            // After the downloads navigation completes, the page is marked visible and the status
            // subscription is renewed, with any existing token removed first.
            IsPageVisible = true;
            if (_token != null) _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
            _token = _messenger.Subscribe<DownloadStatusChangedMessage>((message) =>
            {
                OnDownloadStatusChangedMessage(message);
            });
        }

        private void OnDownloadStatusChangedMessage(DownloadStatusChangedMessage message)
        {
            // Null messages are ignored; only Error and Downloading show a toast, and any other
            // status is dropped.
            if (message == null)
                return;

            if (message.DownloadStatus == DownloadStatus.Error)
            {
                var toastMessage= AppResources.ProductDocumentsScreenDownloadFailed;
                var  toastTitle = AppResources.ProductDocumentsScreenDownloadOnMyDevice;

                _toastMessageService.ShowToastMessage(new ToastMessageConfig
                {
                    Icon = string.Empty,
                    Message = toastMessage,
                    Title = toastTitle,
                    IsErrorToast = true
                });
            }
            else if (message.DownloadStatus == DownloadStatus.Downloading)
            {
                
                var fileName = message.DocumentName;
                // A null or empty document name falls back to a generic resource name, so the
                // formatted title always has a value.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = AppResources.DocumentDownloadYourDocument;
                }
                
                var replacementMessage1 = AppResources.WebViewDocumentDownloadInProgressMessage;
                // The title resource is a format string whose first placeholder receives the file
                // name.
                var replacementMessage2 = string.Format(AppResources.WebViewDocumentDownloadInProgressTitle, fileName);
                
                _toastMessageService.ShowToastMessage(new ToastMessageConfig
                {
                    Icon = "ToastCheck",
                    Message = replacementMessage1,
                    Title = replacementMessage2,
                    IsErrorToast = false
                });
            }
        }
    }
}
