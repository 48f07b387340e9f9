/*
 * Lists the documents already saved on the device, merging catalogue downloads with web-view
 * downloads. From this list the user can open or delete a document, or move on to the catalogue or
 * to login. Prepare stores a presentation hint naming this view model and the one passed in.
 * Initialize then reads both repositories, looks up catalogue details and fills DocumentsList,
 * HasDocuments and IsUserLoggedIn. The open and delete commands use each item's DownloadStatus to
 * choose the repository and the delete call. IsUserLoggedIn is read again from the OpenID service
 * on each appearance and after each login attempt, so the view follows logins made elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Hints;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;
using Acr.UserDialogs;
using System.IO;

namespace RenroFen.ViewModels
{
    public class DownloadsViewModel : BaseNavigationViewModel<ViewModelToCloseParameter, EmptyResult>
    {
        private readonly IDocumentService _documentService;
        private readonly IPDFService _pdfService;
        private readonly IDocumentsRepository _documentsRepository;
        private readonly IWebViewDocumentsRepository _webViewDocumentsRepository;
        private readonly IProductDocumentRepository _productDocumentsRepository;
        private readonly IOpenIdService _openIdService;
        private readonly IToastMessageService _toastMessageService;
        private bool _isUserLoggedIn;
        private bool _hasDocuments;
        /// <summary>
        /// Set by Prepare, or built on demand by GoToCatalogueAsync; once set, later catalogue
        /// navigations reuse it.
        /// </summary>
        private CloseViewModelsPresentationHint _closeViewModelsPresentationHint;
        private ICommand _deleteDocumentCommand;
        private ICommand _openDocumentCommand;
        private ICommand _goToCatalogueCommand;
        private ICommand _goToLoginCommand;

        public DownloadsViewModel(
            IDocumentsRepository documentsRepository,
            IWebViewDocumentsRepository webViewDocumentsRepository,
            IDocumentService documentService,
            IOpenIdService loginService,
            IProductDocumentRepository productDocumentsRepository,
            IPDFService pdfService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IOpenIdService openIdService,
            IToastMessageService toastMessageService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _documentService = documentService;
            _pdfService = pdfService;
            _documentsRepository = documentsRepository;
            _webViewDocumentsRepository = webViewDocumentsRepository;
            _productDocumentsRepository = productDocumentsRepository;
            _openIdService = openIdService;
            _toastMessageService = toastMessageService;
        }

        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set => SetProperty(ref _isUserLoggedIn, value,nameof(IsUserLoggedIn));
        }

        public bool HasDocuments
        {
            get => _hasDocuments;
            set => SetProperty(ref _hasDocuments, value, nameof(HasDocuments));
        }

        public ICommand GoToCatalogueCommand
        {
            get => _goToCatalogueCommand;
            set => SetProperty(ref _goToCatalogueCommand, value, nameof(GoToCatalogueCommand));
        }

        public ICommand GoToLoginCommand
        {
            get => _goToLoginCommand;
            set => SetProperty(ref _goToLoginCommand, value, nameof(GoToLoginCommand));
        }

        public ICommand DeleteDocumentCommand
        {
            get => _deleteDocumentCommand;
            set => SetProperty(ref _deleteDocumentCommand, value, nameof(DeleteDocumentCommand));
        }

        public ICommand OpenDocumentCommand
        {
            get => _openDocumentCommand;
            set => SetProperty(ref _openDocumentCommand, value, nameof(OpenDocumentCommand));
        }

        /// <summary>
        /// Initialize replaces the whole collection, and DeleteDocumentAsync sets it to null once
        /// its last item is removed, so bindings must cope with null.
        /// </summary>
        private MvxObservableCollection<ProductDocumentItemViewModel> _documentsList;
        public MvxObservableCollection<ProductDocumentItemViewModel> DocumentsList
        {
            get => _documentsList;
            set => SetProperty(ref _documentsList, value, nameof(DocumentsList));
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Both repositories are read in full before any item is built, and each record yields
            // at most one list entry.
            var documents = await _documentsRepository.GetAllAsync();
            var downloadedWebViewDocuments = await _webViewDocumentsRepository.GetAllAsync();

            var deviceDocuments = new List<ProductDocumentItemViewModel>();
            var trainingWebViewDocuments = new List<ProductDocumentItemViewModel>();

            // In here we are reversing the documents list in order to show in the downloads screen the most recent ones first
            if (documents.Any())
            {
                // For example, records stored as A, B, C appear on screen as C, B, A.
                foreach (var doc in documents.Reverse())
                {
                    var catalogueDocumentInfo = await _productDocumentsRepository.GetDocumentByIdAsync(doc.Id);
                    // Records with no matching catalogue entry are skipped, so the list can be
                    // shorter than the repository.
                    if (catalogueDocumentInfo != null)
                    {
                        // The product reference tied to the download is passed along with the
                        // catalogue name to build the name that is shown.
                        var sanitizedDocName = _documentService.SanitizeDocumentName(catalogueDocumentInfo.Name, doc.AssociatedProductReference);
                        var sanitizedDocDescription = string.Empty;

                        // A null description becomes an empty string and is not passed to the
                        // sanitizer.
                        if (catalogueDocumentInfo.Description != null)
                        {
                            sanitizedDocDescription = _documentService.SanitizeDocumentDescription(catalogueDocumentInfo.Description);
                        }

                        deviceDocuments.Add(new ProductDocumentItemViewModel
                        {
                            DocumentId = doc.Id,
                            Name = sanitizedDocName,
                            Description = sanitizedDocDescription,
                            FileSize = catalogueDocumentInfo.Size,
                            File = catalogueDocumentInfo.File,
                            DownloadStatus = DownloadStatus.Downloaded
                        });
                    }
                }
            }

            if (downloadedWebViewDocuments.Any())
            {
                foreach (var doc in downloadedWebViewDocuments.Reverse())
                {
                    var sanitizedDocDescription = string.Empty;
                    if (doc.Description != null)
                    {
                        sanitizedDocDescription = _documentService.SanitizeDocumentDescription(doc.Description);
                    }

                    // Web-view entries take their name straight from Title, and their file name is
                    // built from the title and extension: Title Guide with Extension pdf gives
                    // Guide.pdf. OpenDocumentAsync later turns this same name into a path.
                    trainingWebViewDocuments.Add(new ProductDocumentItemViewModel
                    {
                        DocumentId = doc.Id,
                        Name = doc.Title,
                        Description = sanitizedDocDescription,
                        FileSize = doc.Size,
                        File = $"{doc.Title}.{doc.Extension}",
                        Thumbnail = doc.Thumbnail,
                        DownloadStatus = DownloadStatus.DownloadedWebView
                    });
                }
            }

            // Catalogue downloads always come before web-view downloads, and each group keeps its
            // own reversed order.
            var documentsToShow = new MvxObservableCollection<ProductDocumentItemViewModel>();
            documentsToShow.AddRange(deviceDocuments);
            documentsToShow.AddRange(trainingWebViewDocuments);

            DocumentsList = documentsToShow; 

            // True when either group produced at least one item.
            HasDocuments = DocumentsList.Any();

            IsUserLoggedIn = _openIdService.IsAuthenticated;
        }

        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }
            base.ViewAppearing();
            // Read again on each appearance, so coming back from a login made on another screen
            // updates the view.
            IsUserLoggedIn = _openIdService.IsAuthenticated;
        }

        public override void Prepare(ViewModelToCloseParameter parameter)
        {
            // Prepare runs before Initialize. The parameter must not be null, because its
            // ViewModel is read at once. The hint lists this screen and the passed view model, and
            // GoToCatalogueAsync later hands it to ChangePresentation.
            _closeViewModelsPresentationHint = new CloseViewModelsPresentationHint
            {
                ViewModelsList = new List<MvxViewModel> { this, parameter.ViewModel }
            };
        }

        protected override void SetupCommands()
        {
            // Each command shares the inherited CanExecute guard, and base.SetupCommands runs only
            // after all four are assigned.
            GoToCatalogueCommand = new MvxAsyncCommand(GoToCatalogueAsync, CanExecute);
            GoToLoginCommand = new MvxAsyncCommand(GoToLoginAsync, CanExecute);
            OpenDocumentCommand = new MvxAsyncCommand<ProductDocumentItemViewModel>(OpenDocumentAsync, CanExecute);
            DeleteDocumentCommand = new MvxAsyncCommand<ProductDocumentItemViewModel>(DeleteDocumentAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task GoToCatalogueAsync()
        {
            // Doing this if+else insures that when the user goes back from the catalogue
            // he doesn't go back to the tab he was in but to the catalogue root.
            if (_closeViewModelsPresentationHint != null)
            {
                await NavigationService.ChangePresentation(_closeViewModelsPresentationHint);
            }
            else
            {
                // Without a hint from Prepare, one naming only this view model is built and stored
                // so later calls reuse it.
                _closeViewModelsPresentationHint = new CloseViewModelsPresentationHint()
                {
                    ViewModelsList = new List<MvxViewModel> { this }
                };
                await NavigationService.ChangePresentation(_closeViewModelsPresentationHint);
            }

            // The catalogue tab opens only after the presentation change has finished.
            await NavigationService.Navigate<CatalogTabViewModel, EmptyResult>();
        }

        private async Task GoToLoginAsync()
        {
            await _openIdService.LoginAsync();
            // Read back from the service instead of assumed true, because the login may not
            // succeed.
            IsUserLoggedIn = _openIdService.IsAuthenticated;
        }

        private async Task OpenDocumentAsync(ProductDocumentItemViewModel productDocumentItemViewModel)
        {
            // The item's File name is turned into a full path; if no file exists there, the
            // command does nothing.
            var filePath = _documentService.GetDownloadFilePath(productDocumentItemViewModel.File);
            if (File.Exists(filePath))
            {
                // Items with any other status are ignored even when their file exists.
                if (productDocumentItemViewModel.DownloadStatus == DownloadStatus.DownloadedWebView || productDocumentItemViewModel.DownloadStatus == DownloadStatus.Downloaded)
                {
                    // The opened mark is written to the repository that owns the item before the
                    // viewer opens.
                    if (productDocumentItemViewModel.DownloadStatus == DownloadStatus.DownloadedWebView)
                    {
                        await _webViewDocumentsRepository.MarkAsOpenedAsync(productDocumentItemViewModel.DocumentId);
                    }
                    else
                    {
                        await _documentsRepository.MarkAsOpenedAsync(productDocumentItemViewModel.DocumentId);
                    }

                    // The viewer gets the display name as its title and the resolved path to load.
                    await NavigationService.Navigate<PdfViewerViewModel, PdfViewerParameter, EmptyResult>(new PdfViewerParameter
                    {
                        Title = productDocumentItemViewModel.Name,
                        FilePath = filePath
                    });
                }
            }
        }

        private async Task DeleteDocumentAsync(ProductDocumentItemViewModel documentItemViewModel)
        {
            // Web-view items use the web-view file deletion and repository; every other status is
            // handled as a catalogue download. In both branches the stored file goes first, then
            // the repository record.
            if (documentItemViewModel.DownloadStatus == DownloadStatus.DownloadedWebView)
            {
                await _documentService.DeleteWebViewFileAsync(documentItemViewModel.DocumentId);
                await _webViewDocumentsRepository.RemoveAsync(documentItemViewModel.DocumentId);
            }
            else
            {
                await _documentService.DeleteAsync(documentItemViewModel.DocumentId, false);
                await _documentsRepository.RemoveAsync(documentItemViewModel.DocumentId);
            }

            // The item is removed from the bound list directly, without reloading from the
            // repositories.
            DocumentsList.Remove(documentItemViewModel);

            // When the last item goes, the list becomes null and HasDocuments false; otherwise
            // HasDocuments stays true.
            if (!DocumentsList.Any())
            {
                DocumentsList = null;
                HasDocuments = false;
            }

            // The success toast appears after every delete whose awaited calls complete without
            // throwing.
            _toastMessageService.ShowToastMessage(new ToastMessageConfig
            {
                Icon = "ToastCheck",
                Message = AppResources.ProductDocumentsScreenDeletedFromDownloads,
                Title = AppResources.ProductDocumentsScreenDeletedSuccessTitle,
                IsErrorToast = false
            });
        }
    }
}
