/*
 * Lists the documents of one product with their download state and lets the user download, pause,
 * delete or open each one. Prepare stores the product id and reference. ViewAppearing subscribes
 * to download status messages and then loads the list, and ViewDisappearing drops the
 * subscription. Incoming messages update the matching item in DocumentsList, while the download
 * command picks its action from the item's current status and leaves later state changes to those
 * messages. Opening navigates to the PDF viewer only for a file that exists on disk and is marked
 * as downloaded.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using IdentityModel.OidcClient;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Web;
using System.Linq;

namespace RenroFen.ViewModels.Catalog
{
    public abstract class ProductDocumentsBaseViewModel : BaseNavigationViewModel<ProductDocumentParameter, EmptyResult>
    {
        private readonly IDocumentService _documentService;
        private readonly IDocumentsRepository _documentsRepository;
        private readonly IMvxMessenger _messenger;
        private readonly IProductDocumentRepository _productDocumentsRepository;
        private readonly IOpenIdService _openIdService;
        private readonly IToastMessageService _toastMessageService;
        private ICommand _downloadDocumentCommand;
        private ICommand _openDocumentCommand;
        private int _valvovanProductId;
        /// <summary>
        /// Holds the product reference from the parameter; it is used to clean document names and
        /// is passed to each download.
        /// </summary>
        private string _valvovanProductName;
        private ObservableCollection<ProductDocumentItemViewModel> _documentsList = new ObservableCollection<ProductDocumentItemViewModel>();
        /// <summary>
        /// MvvmCross keeps a default subscription alive only while its token is referenced, so the
        /// token is kept here until ViewDisappearing unsubscribes.
        /// </summary>
        private MvxSubscriptionToken _token;

        protected ProductDocumentsBaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
                                             IUserDialogs userDialogs, IAnalyticsService analyticsService,
                                             IProductDocumentRepository productDocumentsRepository,
                                             IDocumentsRepository documentsRepository, IDocumentService documentService,
                                             IMvxMessenger messenger, IOpenIdService openIdService, IToastMessageService toastMessageService) :
            base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _productDocumentsRepository = productDocumentsRepository;
            _documentsRepository = documentsRepository;
            _toastMessageService = toastMessageService;
            _documentService = documentService;
            _messenger = messenger;
            _openIdService = openIdService;
        }

        public ObservableCollection<ProductDocumentItemViewModel> DocumentsList
        {
            get => _documentsList;
            set => SetProperty(ref _documentsList, value);
        }

        public ICommand DownloadDocumentCommand
        {
            get => _downloadDocumentCommand;
            set => SetProperty(ref _downloadDocumentCommand, value);
        }

        public ICommand OpenDocumentCommand
        {
            get => _openDocumentCommand;
            set => SetProperty(ref _openDocumentCommand, value);
        }

        /// <summary>
        /// Subscribes before loading, so a message that arrives while the list is still old or
        /// empty finds no matching item and is ignored.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
                return;

            base.ViewAppearing();

            _token = _messenger.Subscribe<DownloadStatusChangedMessage>(OnDownloadStatusChangedMessageAsync);

            await LoadDocumentsAsync();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
        }

        public override void Prepare(ProductDocumentParameter parameter)
        {
            _valvovanProductId = parameter.Id;
            _valvovanProductName = parameter.ProductReference;
        }

        protected override void SetupCommands()
        {
            DownloadDocumentCommand =
                    new MvxAsyncCommand<ProductDocumentItemViewModel>(DownloadDocumentAsync, CanExecute);

            OpenDocumentCommand = new MvxAsyncCommand<ProductDocumentItemViewModel>(OpenDocumentAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Ignores null messages and documents not in the current list.
        /// </summary>
        private async void OnDownloadStatusChangedMessageAsync(DownloadStatusChangedMessage message)
        {
            if (message is null)
                return;

            var productDocumentItem = DocumentsList.FirstOrDefault(document => document.DocumentId == message.DocumentId);

            if (productDocumentItem is null)
                return;

            productDocumentItem.DownloadStatus = message.DownloadStatus;
            // A paused item keeps its current progress instead of taking the message's value.
            if (productDocumentItem.DownloadStatus != DownloadStatus.Paused)
                productDocumentItem.Progress = message.Progress;

            // A document reported as not downloaded and deleted has its stored record removed, and
            // a success toast is shown.
            if (message.DownloadStatus ==
                DownloadStatus.NotDownloaded && message.IsDeleted) // no longer exists to be downloaded
            {
                await _documentsRepository.RemoveAsync(productDocumentItem.DocumentId);

                var config = new ToastMessageConfig
                {
                    Icon = "ToastCheck",
                    Message = AppResources.ProductDocumentsScreenDeletedFromDownloads,
                    Title = AppResources.ProductDocumentsScreenDeletedSuccessTitle,
                    IsErrorToast = false
                };

                _toastMessageService.ShowToastMessage(config);
            }
        }

        /// <summary>
        /// Builds a new collection and swaps it in as a whole, so the bound list changes once
        /// rather than once per item; documents with no name are left out.
        /// </summary>
        private async Task LoadDocumentsAsync()
        {
            var productDocuments = await _productDocumentsRepository.GetAllDocumentsAsync(_valvovanProductId);

            var documentsList = new MvxObservableCollection<ProductDocumentItemViewModel>();

            foreach (var document in productDocuments)
            {
                if (document.Name.IsNullOrEmpty())
                    continue;

                var documentName = _documentService.SanitizeDocumentName(document.Name, _valvovanProductName);
                var documentDescription = string.Empty;
                if (document.Description != null)
                    documentDescription = _documentService.SanitizeDocumentDescription(document.Description);

                // Progress stays 0 unless the document is paused and a partial file already
                // exists.
                var progress = 0d;
                var downloadStatus = await _documentService.GetDownloadStatusAsync(document.Id);
                

                if (downloadStatus == DownloadStatus.Paused)
                {
                    var filePath = _documentService.GetDownloadFilePath(document.File);
                    if (System.IO.File.Exists(filePath))
                    {
                        var fileInfo = new System.IO.FileInfo(filePath);
                        // The fraction of the file already on disk, rounded to two places: 512000
                        // bytes of a 1024000-byte document gives 0.5.
                        progress = Math.Round(fileInfo.Length * 1.0 / (document.Size * 1.0), 2);
                    }                      
                }

                documentsList.Add(new ProductDocumentItemViewModel
                {
                    DocumentId = document.Id,
                    Name = documentName,
                    Description = documentDescription,
                    FileSize = document.Size,
                    File = document.File,
                    DownloadStatus = downloadStatus,
                    Progress = progress
                });
            }

            DocumentsList = documentsList;
        }

        /// <summary>
        /// Returns true when write access is already granted or granted on request. If the status
        /// checked before the request was Denied, the user is asked whether to open the app
        /// settings, and false is returned either way.
        /// </summary>
        private async Task<bool> CheckHasPermissionAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();


            if (status != PermissionStatus.Granted)
            {
                if (await Permissions.RequestAsync<Permissions.StorageWrite>() == PermissionStatus.Granted)
                    return true;

                if (status == PermissionStatus.Denied)
                {
                    var result =
                        await UserDialogs.AskSimpleQuestion(AppResources.ProductDocumentsScreenNoRightsForStorage);

                    if (result)
                        AppInfo.ShowSettingsUI();

                    return false;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts as a toggle on the item's current status: a downloaded file is deleted, a queued or
        /// running download is paused, and anything else starts a download. A false result from
        /// DownloadAsync leads to an offer to log in.
        /// </summary>
        private async Task DownloadDocumentAsync(ProductDocumentItemViewModel productDocumentItemViewModel)
        {
            if (!await CheckHasPermissionAsync())
                return;

            if (productDocumentItemViewModel.DownloadStatus == DownloadStatus.Downloaded)
            { 
                await _documentService.DeleteAsync(productDocumentItemViewModel.DocumentId, true);
            }
            else if (productDocumentItemViewModel.DownloadStatus == DownloadStatus.Queued ||
                     productDocumentItemViewModel.DownloadStatus == DownloadStatus.Downloading)
            {
                _documentService.Pause(productDocumentItemViewModel.DocumentId);
            }
            else
            {
                var result = await _documentService.DownloadAsync(productDocumentItemViewModel.DocumentId, _valvovanProductName);

                if (!result)
                {
                    var confirmResult = await UserDialogs.ConfirmAsync(AppResources.ProductDocumentsScreenLoginRequest,  null,
                    AppResources.ProductDocumentsScreenLogin,
                    AppResources.GlobalCancel);
                    if (confirmResult)
                    {
                        await _openIdService.LoginAsync();
                    }
                }
            }

        }

        /// <summary>
        /// Does nothing unless the file exists and the status is Downloaded or DownloadedWebView;
        /// the document is marked as opened before the viewer is shown.
        /// </summary>
        private async Task OpenDocumentAsync(ProductDocumentItemViewModel productDocumentItemViewModel)
        {
            var filePath = _documentService.GetDownloadFilePath(productDocumentItemViewModel.File);
            if (System.IO.File.Exists(filePath)==true)
            {
                if (productDocumentItemViewModel.DownloadStatus == DownloadStatus.Downloaded || productDocumentItemViewModel.DownloadStatus == DownloadStatus.DownloadedWebView)
                {
                    await _documentsRepository.MarkAsOpenedAsync(productDocumentItemViewModel.DocumentId);

                    var pdfViewerParameter = new PdfViewerParameter
                    {
                        Title = productDocumentItemViewModel.Name,
                        FilePath = filePath
                    };

                    await NavigationService.Navigate<PdfViewerViewModel, PdfViewerParameter, EmptyResult>(pdfViewerParameter);
                }
            }
        }
    }
}
