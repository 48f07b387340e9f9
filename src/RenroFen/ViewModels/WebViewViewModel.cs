/*
 * Web browser view model that shows a URL and handles document downloads from it. Prepare sets the
 * page options, and SetupCommands then picks the download command from
 * IsPdfOpenedAfterDownloading. One path saves a PDF to local storage and opens it in the PDF
 * viewer; the other has the document service download the file while progress updates
 * ProgressValue. Both paths first make sure storage write permission is granted. While the view is
 * shown, download status messages from the messenger are turned into toasts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Xamarin.Essentials;
using Xamarin.Forms;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;

namespace RenroFen.ViewModels
{
	public class WebViewViewModel : BaseNavigationViewModel<WebBrowserUrlParameter, EmptyResult>
	{
		/// <summary>
		/// Every PDF opened after download is saved under this same file name.
		/// </summary>
		private const string ConstantDownloadedPdfName = "Braroren.pdf";
		private readonly IDocumentService _documentService;
		private readonly IMvxMessenger _messenger;
		private readonly IFileDownloaderService _fileDownloaderService;
		private readonly IPDFService _pdfService;
		private readonly IOpenIdService _openIdService;

		private ICommand _goBackCommand;
		private ICommand _goForwardCommand;
		private ICommand _downloadDocumentCommand;
		private ICommand _toastCommand;
		private ICommand _goToDownloadsCommand;
		private string _url;
		private string _pageTitle;
		private double _progressValue;
		private bool _isDownloading;
		/// <summary>
		/// Starts true, so the page counts as loading before anything has set it.
		/// </summary>
		private bool _isDataLoading = true;
		private bool _isLeftCloseVisible;
		/// <summary>
		/// Defaults to true until Prepare copies the parameter's bottom menu flag.
		/// </summary>
		private bool _hasBottomMenu = true;
		/// <summary>
		/// Holds the current status-message subscription, and each Subscribe call replaces it. An
		/// MvvmCross subscription whose token is no longer referenced can be dropped, so the token
		/// is kept in a field.
		/// </summary>
		private MvxSubscriptionToken _token;

		public WebViewViewModel(IMvxLogProvider logProvider,
							 IMvxNavigationService navigationService,
							 IUserDialogs userDialogs,
							 IDocumentService documentService,
		                     IAnalyticsService analyticsService,
		                     IFileDownloaderService fileDownloaderService,
		                     IPDFService pdfService,
							 IMvxMessenger messenger,
							 IOpenIdService openIdService)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_documentService = documentService;
			_messenger = messenger;
			_fileDownloaderService = fileDownloaderService;
			_pdfService = pdfService;
			_openIdService = openIdService;
		}

		public ICommand GoBackCommand
		{
			get { return _goBackCommand; }
			set { SetProperty(ref _goBackCommand, value); }
		}

		public ICommand GoForwardCommand
		{
			get { return _goForwardCommand; }
			set { SetProperty(ref _goForwardCommand, value); }
		}

		public ICommand DownloadDocumentCommand
		{
			get { return _downloadDocumentCommand; }
			set { SetProperty(ref _downloadDocumentCommand, value); }
		}

		public ICommand ToastCommand
		{
			get { return _toastCommand; }
			set { SetProperty(ref _toastCommand, value); }
		}

		public string Url
		{
			get { return _url; }
			set { SetProperty(ref _url, value); }
		}

		public string PageTitle
		{
			get { return _pageTitle; }
			set { SetProperty(ref _pageTitle, value); }
		}

		/// <summary>
		/// Read only in SetupCommands, so it affects the download command only if Prepare has
		/// already run by then.
		/// </summary>
		public bool IsPdfOpenedAfterDownloading { get; private set; }

		public double ProgressValue
		{
			get { return _progressValue; }
			set { SetProperty(ref _progressValue, value); }
		}

		public bool IsDownloading
		{
			get { return _isDownloading; }
			set { SetProperty(ref _isDownloading, value); }
		}

		public bool IsDataLoading
		{
			get { return _isDataLoading; }
			set { SetProperty(ref _isDataLoading, value);}
		}

		public bool IsLeftCloseVisible
		{
			get { return _isLeftCloseVisible; }
			set { SetProperty(ref _isLeftCloseVisible, value); }
		}

		public bool HasBottomMenu
		{
			get { return _hasBottomMenu; }
			set { SetProperty(ref _hasBottomMenu, value); }
		}

		public ICommand StartDownloadCommand { get; }

		public ICommand GoToDownloadsCommand
		{
			get { return _goToDownloadsCommand; }

			set { SetProperty(ref _goToDownloadsCommand, value); }
		}

		/// <summary>
		/// Copies the navigation options into bindable properties. The PDF flag has no change
		/// notification because it is used only when the commands are built.
		/// </summary>
		public override void Prepare(WebBrowserUrlParameter parameter)
		{
			Url = parameter.Url;
			IsPdfOpenedAfterDownloading = parameter.IsPdfOpenedAfterDownloading;
			IsLeftCloseVisible = parameter.IsLeftCloseVisible;
			HasBottomMenu = parameter.IsBottomMenuVisible;
			PageTitle = parameter.PageTitle;
		}

		/// <summary>
		/// A closed view model neither runs the base handling nor subscribes. Each appearance
		/// subscribes again, matched by the unsubscribe in ViewDisappearing.
		/// </summary>
		public override void ViewAppearing()
		{
			if (IsClosed)
			{
				return;
			}

			base.ViewAppearing();

			_token = _messenger.Subscribe<DownloadStatusChangedMessage>(message =>
			{
				OnDownloadStatusChangedMessage(message);
			});
		}

		public override void ViewDisappearing()
		{
			base.ViewDisappearing();

			_messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
		}

		/// <summary>
		/// Callback for the Progress&lt;double&gt; created per download. Progress&lt;T&gt; posts
		/// each report to the synchronization context captured when it was created, so
		/// ProgressValue is set there.
		/// </summary>
		internal void ReportProgress(double value)
		{
			ProgressValue = value;
		}

		/// <summary>
		/// Only one download implementation is bound to DownloadDocumentCommand, chosen by the
		/// flag, and both options share the base CanExecute check. The base setup runs after these
		/// assignments.
		/// </summary>
		protected override void SetupCommands()
		{
			GoToDownloadsCommand = new MvxAsyncCommand(OnGoToDownloadsCommandAsync, CanExecute);

			if (IsPdfOpenedAfterDownloading)
			{
				DownloadDocumentCommand = new MvxAsyncCommand<string>(DownloadAndOpenPdf, CanExecute);
			}
			else
			{
				DownloadDocumentCommand = new MvxAsyncCommand<string>(StartDownloadAsync, CanExecute);
			}

			base.SetupCommands();
		}

		/// <summary>
		/// Downloads through the document service with progress reporting. A false result is
		/// treated as a need to log in: if the user confirms, the login flow starts, but the
		/// download is not retried. IsDownloading is reset on both outcomes.
		/// </summary>
		private async Task StartDownloadAsync(string fileUrl)
		{
			if (!await CheckHasPermissionAsync())
			{
				return;
			}

			Progress<double> progress = new Progress<double>(ReportProgress);

			CancellationTokenSource tokenSource = new CancellationTokenSource();

			IsDownloading = true;

			string url = fileUrl;

			bool isDownloadedSuccesfuly = await _documentService.DownloadWebViewFileAsync(url, progress, tokenSource.Token);

			if (!isDownloadedSuccesfuly)
			{
				bool confirmation = await UserDialogs.ConfirmAsync(message: AppResources.ProductDocumentsScreenLoginRequest, okText: AppResources.ProductDocumentsScreenLogin, cancelText: AppResources.GlobalCancel);

				if (confirmation)
				{
					await _openIdService.LoginAsync();
				}
			}

			IsDownloading = false;
		}

		/// <summary>
		/// Returns true when storage write permission is already granted or is granted on request.
		/// The settings prompt depends on the status before the request. For example, Denied before
		/// and Denied after offers the settings page, while Unknown before and Denied after just
		/// returns false.
		/// </summary>
		private async Task<bool> CheckHasPermissionAsync()
		{
			var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

			if (status != PermissionStatus.Granted)
			{
				var requestStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();

				if (requestStatus != PermissionStatus.Granted)
				{
					if (status == PermissionStatus.Denied)
					{
						bool showRightsPage = await UserDialogs.AskSimpleQuestion(AppResources.ProductDocumentsScreenNoRightsForStorage);

						if (showRightsPage)
						{
							AppInfo.ShowSettingsUI();
						}
					}

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Tablets open the account screen preselected on document downloads, phones the downloads
		/// list. After the navigation call completes, the status-message subscription is made
		/// again, replacing the stored token.
		/// </summary>
		private async Task OnGoToDownloadsCommandAsync()
		{
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				var parameter = new AccountParameter()
				{
					PreselectedPageType = MyAccountSelectedPageType.DocumentDownloads
				};

				await NavigationService.Navigate<ViewModels.Account.TabletMyAccountViewModel, AccountParameter>(parameter);
			}
			else
			{
				await NavigationService.Navigate<DownloadsViewModel, EmptyResult>();
			}

			_token = _messenger.Subscribe<DownloadStatusChangedMessage>(message =>
			{
				OnDownloadStatusChangedMessage(message);
			});
		}

		/// <summary>
		/// Turns a download status into a toast made of a title, a message and two flags. The flags
		/// are true,false for Error, false,false for Downloading and false,true for
		/// DownloadedWebView. Other statuses and null messages show nothing, and nothing is shown
		/// while ToastCommand is null.
		/// </summary>
		private void OnDownloadStatusChangedMessage(DownloadStatusChangedMessage message)
		{
			if (message == null)
			{
				return;
			}

			if (message.DownloadStatus == DownloadStatus.Error)
			{
				string message2 = AppResources.ProductDocumentsScreenDownloadFailed;
				string message1 = AppResources.ProductDocumentsScreenDownloadOnMyDevice;

				ToastCommand?.Execute(Tuple.Create(message1, message2, true, false));
			}
			else if (message.DownloadStatus == DownloadStatus.Downloading)
			{
				string documentName = message.DocumentName;

				// A null or empty document name falls back to a generic label in the toast title.
				if (string.IsNullOrEmpty(documentName))
				{
					documentName = AppResources.DocumentDownloadYourDocument;
				}

				string message2 = AppResources.WebViewDocumentDownloadInProgressMessage;
				string message1 = string.Format(AppResources.WebViewDocumentDownloadInProgressTitle, documentName);

				ToastCommand?.Execute(Tuple.Create(message1, message2, false, false));
			}
			else if (message.DownloadStatus == DownloadStatus.DownloadedWebView)
			{
				string message2 = AppResources.DocumentDownloadSuccedMessage;
				string message1 = AppResources.DocumentDownloadSuccedTitle;

				ToastCommand?.Execute(Tuple.Create(message1, message2, false, true));
			}
		}

		/// <summary>
		/// Saves the PDF at the URL to local storage and opens it in the PDF viewer with a fixed
		/// title. Unlike StartDownloadAsync it does not set IsDownloading. Any exception from the
		/// download or the navigation ends in the same network error alert.
		/// </summary>
		private async Task DownloadAndOpenPdf(string url)
		{
			string title = AppResources.DocumentGenerationTitle;

			if (!await CheckHasPermissionAsync())
			{
				return;
			}

			Progress<double> progress = new Progress<double>(ReportProgress);

			CancellationTokenSource tokenSource = new CancellationTokenSource();

			try
			{
				string fileName = ConstantDownloadedPdfName;

				string pdfPath = await _fileDownloaderService.DownloadFileInLocalStorageAsync(url, fileName, progress, tokenSource.Token);

				PdfViewerParameter parameter = new PdfViewerParameter()
				{
					Title = title,
					FilePath = pdfPath
				};

				await NavigationService.Navigate<PdfViewerViewModel, PdfViewerParameter, EmptyResult>(parameter);
			}
			catch (Exception)
			{
				UserDialogs.Alert(message: AppResources.GlobalNetworkError);
			}
		}
	}
}
