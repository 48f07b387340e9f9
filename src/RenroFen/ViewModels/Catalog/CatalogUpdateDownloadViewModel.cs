/*
 * Downloads the catalogue package, unpacks it into the data folder, re-initialises the catalogue
 * and closes the view with a result that says whether it all succeeded. ViewAppearing first
 * resolves the catalogue file info, then starts OnDownloadCatalogAsync unless a download is
 * already running. Download progress fills the first half of ProgressValue and unpacking fills the
 * second half. On success the remote modification date is saved. Any exception along the way is
 * tracked as a failure and closes the view with IsCatalogDownloaded = false.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using MvvmCross.Navigation;
using MvvmCross.Logging;
using System.Collections.Generic;
using RenroFen.Services;
using RenroFen.Results;
using RenroFen.Models;
using Acr.UserDialogs;
using DataLayer.Portable.Infrastructure;
using MvvmCross;

namespace RenroFen.ViewModels.Catalog
{
    public class CatalogUpdateDownloadViewModel : BaseNavigationViewModelResult<CatalogUpdateDownloadResult>
    {
        private readonly IDataPackageService _dataPackageService;
        private readonly IMarketFeatureService _marketFeatureService;

        private double _progressValue;
        /// <summary>
        /// Resolved once by CheckForCatalogueFileInfoAsync and kept for the lifetime of the view
        /// model; its LastModification is saved after a successful update.
        /// </summary>
        private ZipFileInfoModel _catalogFileInfo;
        /// <summary>
        /// Guards against starting a second download when the view appears again while one is still
        /// in progress; it is cleared in the finally block once a download attempt ends.
        /// </summary>
        private bool _downloadStarted;

        public CatalogUpdateDownloadViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IDataPackageService dataPackageService,
            IMarketFeatureService marketFeatureService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _dataPackageService = dataPackageService;
            _marketFeatureService = marketFeatureService;
            _downloadStarted = false;
        }

        public double ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                SetProperty(ref _progressValue, value);
            }
        }

        /// <summary>
        /// Read from the market feature service on every access, so the download call and both
        /// analytics events each query it again.
        /// </summary>
        private string URL => _marketFeatureService.GetCatalogFileUri();

        public override async void ViewAppearing()
        {
            // A closed view must not resolve file info or start another download.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            await CheckForCatalogueFileInfoAsync();

            // Reappearing after a finished attempt can start a new download, because the flag is
            // reset when an attempt ends.
            if (!_downloadStarted)
            {
                await OnDownloadCatalogAsync();
            }
        }

        private async Task OnDownloadCatalogAsync()
        {
            // Set before the URL check, so with an empty URL the method returns without closing
            // the view and the flag stays true, which blocks later appearances from starting a
            // download.
            _downloadStarted = true;
            ProgressValue = 0;

            if (!string.IsNullOrEmpty(URL))
            {
                var cancellationTokenSource = new CancellationTokenSource();

                var stepOneProgress = new Progress<double>(progressValue =>
                {
                    // Download progress fills the first half of the bar, e.g. a reported 100 gives
                    // 100 * 0.005 = 0.5.
                    ProgressValue = progressValue * 0.005;
                });

                var stepTwoProgress = new Progress<double>(progressValue =>
                {
                    // Unpack progress continues from 0.5, e.g. a reported 50 gives 0.5 + 0.25 =
                    // 0.75 and 100 gives 1.0.
                    ProgressValue = 0.5 + (progressValue * 0.005);
                });

                try
                {
                    try
                    {
                        // The downloaded stream stays open only while it is unpacked and is
                        // disposed before the modification date is saved.
                        using (Stream inputStream = await _dataPackageService.DownloadCatalogAsync(URL, stepOneProgress, cancellationTokenSource.Token))
                        {
                            // Cached headers and repository data are reset and the catalogue is
                            // re-initialised only when unpacking reports success; a false
                            // result is treated as a failed download.
                            if (await _dataPackageService.CloseDatabaseAndUnzipPackageAsync(inputStream, Mvx.IoCProvider.Resolve<IDataFolderPath>().ValvoVanFolderPath, stepTwoProgress))
                            {
                                _dataPackageService.ResetHeadersAndRepositoryData();
                                await DoRequiredInitializationsForCatalogAsync().ConfigureAwait(continueOnCapturedContext: false);
                            }
                            else
                            {
                                throw new InvalidOperationException("The catalogue package could not be unpacked.");
                            }
                        }

                        // A catalogue with no known modification date still counts as a successful
                        // download; only the save is skipped.
                        if (_catalogFileInfo.LastModification != null)
                        {
                            _dataPackageService.SaveLastCatalogModificationDate(_catalogFileInfo.LastModification.Value);
                        }

                        AnalyticsService.TrackEvent("Initialization", new Dictionary<string, string>
                        {
                            { "Download Catalog", "Success" },
                            { "URL", URL }
                        });

                        // Closing with true is the last step, so failures in initialisation,
                        // saving the date or tracking still fall through to the failure path.
                        await NavigationService.Close(this, new CatalogUpdateDownloadResult { IsCatalogDownloaded = true });
                    }
                    catch (Exception)
                    {
                        AnalyticsService.TrackEvent("Initialization", new Dictionary<string, string>
                        {
                            { "Download Catalog", "Failure" },
                            { "URL", URL }
                        });

                        // Resets the bar so a partial fill is not left showing after a failure.
                        ProgressValue = 0;

                        await NavigationService.Close(this, new CatalogUpdateDownloadResult { IsCatalogDownloaded = false });
                    }
                }
                finally
                {
                    // Runs on both outcomes, so a later ViewAppearing is able to retry.
                    _downloadStarted = false;
                }
            }
        }

        private async Task DoRequiredInitializationsForCatalogAsync()
        {
            await _dataPackageService.InitializeValvovanAsync().ConfigureAwait(continueOnCapturedContext: false);
        }

        private async Task CheckForCatalogueFileInfoAsync()
        {
            if (_catalogFileInfo == null)
            {
                // The service's cached info is reused only when it reports a real size; a null or
                // zero size triggers a fresh remote lookup.
                if (_dataPackageService.CatalogFileInfo != null
                    && _dataPackageService.CatalogFileInfo.Size != null
                    && _dataPackageService.CatalogFileInfo.Size != 0)
                {
                    _catalogFileInfo = _dataPackageService.CatalogFileInfo;
                }
                else
                {
                    _catalogFileInfo = await _dataPackageService.GetRemoteCatalogFileInfoAsync();
                }
            }
        }

        private string GetCatalogFileUri()
        {
            return string.Empty;
        }
    }
}
