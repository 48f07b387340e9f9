/*
 * Loads and shows the technical features of one product and lets the user download and open its
 * data sheet as a PDF. Prepare stores the product id, and every ViewAppearing then reloads the
 * product, its non-blank features, the download visibility and the sheet link, so Prepare must run
 * first. DownloadCommand checks storage permission, downloads a file named after the product
 * reference and opens it in the PDF viewer. A flag stops a second download from starting until the
 * first one ends.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Catalog
{
    public class TechnicalFeaturesBaseViewModel : BaseNavigationViewModel<TechnicalFeaturesParameter, EmptyResult>
    {
        #region private properties

        private readonly IProductFeatureRepository _productFeatureRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IFileDownloaderService _fileDownloaderService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        /// <summary>
        /// Set only by Prepare; all loading keys on it.
        /// </summary>
        private int _valvovanProductId;
        private string _valvovanProductReference;
        /// <summary>
        /// Built in ViewAppearing from the market link pattern and the product reference.
        /// </summary>
        private string _linkDeepTechnicalDataSheet;
        private bool _isDownloadVisible;

        private bool _isPdfDownloading;

        /// <summary>
        /// Guards DownloadAndOpenPdfAsync against overlapping runs; reset in its finally block.
        /// </summary>
        private bool _isDownloadedStarted;

        private ICommand _downloadCommand;

        private ObservableCollection<ProductFeature> _productFeatures;
        #endregion
        protected TechnicalFeaturesBaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService,
            IProductFeatureRepository productFeatureRepository, IMarketFeatureService marketFeatureService, IFileDownloaderService fileDownloaderService, IValvovanProductRepository valvovanProductRepository) :
            base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _productFeatureRepository = productFeatureRepository;
            _marketFeatureService = marketFeatureService;
            _fileDownloaderService = fileDownloaderService;
            _valvovanProductRepository = valvovanProductRepository;
        }

        public ObservableCollection<ProductFeature> ProductFeatures
        {
            get => _productFeatures;
            set => SetProperty(ref _productFeatures, value);
        }

        public bool IsPdfDownloading
        {
            get => _isPdfDownloading;
            set => SetProperty(ref _isPdfDownloading, value);
        }
        public bool IsDownloadVisible
        {
            get => _isDownloadVisible;
            set => SetProperty(ref _isDownloadVisible, value);
        }
        public ICommand DownloadCommand
        {
            get => _downloadCommand;
            set => SetProperty(ref _downloadCommand, value);
        }
        public override void Prepare(TechnicalFeaturesParameter parameter)
        {
            // Only the id is kept; nothing loads until ViewAppearing.
            _valvovanProductId = parameter.ValvovanProductId;
        }

        public async override void ViewAppearing()
        {
            base.ViewAppearing();
            // Runs on every appearance, so returning to the page reloads everything.
            var valvovanProduct = await _valvovanProductRepository.FindByIdAsync(_valvovanProductId);
            _valvovanProductReference = valvovanProduct.Reference;
            var productFeaturesList = await
                _productFeatureRepository.GetProductFeaturesForProductAsync(valvovanProduct.Id);
            // Features with a blank name or value are dropped. Example: (Size, "") and ("", 10)
            // are hidden, while (Size, DN50) stays.
            ProductFeatures =
                new ObservableCollection<ProductFeature>(productFeaturesList.Where(productFeature =>
                    !string.IsNullOrWhiteSpace(productFeature.FeatureName)
                    && !string.IsNullOrWhiteSpace(productFeature.FeatureValue)));
            IsDownloadVisible = _marketFeatureService.HasDeepFeature;
            // string.Format puts the product reference into placeholder {0} of the market's link
            // pattern.
            _linkDeepTechnicalDataSheet = string.Format(_marketFeatureService.LinkDeepTechnicalDataSheet, _valvovanProductReference);
        }

        protected override void SetupCommands()
        {
            // The command's cancellation token is passed on to both the download and the viewer
            // navigation.
            DownloadCommand = new MvxAsyncCommand(DownloadAndOpenPdfAsync, () => CanExecute());
            base.SetupCommands();
        }

        private async Task DownloadAndOpenPdfAsync(CancellationToken cancellationToken)
        {
            // Without storage permission the method ends before touching any state.
            var hasAllFilesPermission = await CheckHasPermissionAsync();
            if (!hasAllFilesPermission)
                return;

            var progress = new Progress<double>();
            IsPdfDownloading = true;
            // A second tap while a download runs leaves IsPdfDownloading true and returns, so only
            // one download is active.
            if (_isDownloadedStarted)
            {
                return;
            }
            _isDownloadedStarted = true;

            try
            {
                var filePath = await _fileDownloaderService.DownloadFileInLocalStorageAsync(_linkDeepTechnicalDataSheet, $"{_valvovanProductReference}.pdf", progress, cancellationToken);
                // Cleared before opening the viewer, so the indicator stops once the file is
                // saved.
                IsPdfDownloading = false;

                await NavigationService.Navigate<PdfViewerViewModel, PdfViewerParameter, EmptyResult>(
                                new PdfViewerParameter
                                {
                                    Title = AppResources.DocumentGenerationTitle,
                                    FilePath = filePath
                                }, null, cancellationToken);
            }
            catch (Exception)
            {
                // Any exception from the download or the navigation shows the generic network
                // error alert.
                UserDialogs.Alert(AppResources.GlobalNetworkError);
            }
            finally
            {
                // Both flags are always reset, so the command can run again after success or
                // failure.
                IsPdfDownloading = false;
                _isDownloadedStarted = false;
            }
        }

        private async Task<bool> CheckHasPermissionAsync()
        {
            // Status before any request; it decides below whether to offer the settings page.
            var permissionStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (permissionStatus == PermissionStatus.Granted)
                return true;

            // Requests permission once and returns true if it is granted.
            var result = await Permissions.RequestAsync<Permissions.StorageWrite>();
            if (result == PermissionStatus.Granted)
                return true;

            // The settings prompt appears only if the status was Denied before the request.
            // Example: an initial Unknown followed by a refused request returns false with no
            // prompt.
            if (permissionStatus == PermissionStatus.Denied)
            {
                if (await UserDialogs.AskSimpleQuestion(AppResources.ProductDocumentsScreenNoRightsForStorage))
                {
                    // Opens the app's system settings page when the user answers yes; the method
                    // still returns false.
                    AppInfo.ShowSettingsUI();
                }
            }

            return false;
        }
    }
}
