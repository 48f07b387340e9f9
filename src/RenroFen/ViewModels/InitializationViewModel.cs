/*
 * Drives the startup screen. It checks whether the local data package and catalogue are present
 * and current, gets the app's version verdict (from the server when online, or the one stored on
 * an earlier start when offline), and then either navigates straight on or shows a step that asks
 * the user to update, download, retry or continue. ViewAppeared gathers this state once into the
 * must-download and downloaded-of-any-age fields, then hands off to ContinueInitializationAsync or
 * its offline counterpart. The current InitializationStep, set through
 * UpdateInitializationStepAsync, fills the bound title, text and button labels and selects what
 * the confirmation and refusal commands do. Downloads run the data package first, then the
 * catalogue, on one shared progress bar, and end through ShowNavigationDataShareStepAsync and
 * GoToMainViewModelAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Com.Braroren.VersioningLibrary;
using Com.Braroren.VersioningLibrary.DataTransfer;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Preferences;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenroFen.ViewModels
{
    /// <summary>
    /// Startup state lives in instance fields that the lifecycle overrides, the two commands and
    /// the download methods all read and write, so one instance carries one pass through startup
    /// from first appearance to navigation away.
    /// </summary>
    public class InitializationViewModel : BaseViewModel
    {
        /// <summary>
        /// Store page the confirmation button opens on Android when the app version is obsolete or
        /// unsupported.
        /// </summary>
        private const string ConstantPlayStoreBrarorenRenroFenAppLink = "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID";
        /// <summary>
        /// iOS counterpart of the Android link; the itms-apps scheme opens the link in the App
        /// Store app rather than in a browser.
        /// </summary>
        private const string ConstantAppleStoreBrarorenRenroFenAppLink = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID";

        private readonly IOpenIdService _openIdService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectService _projectService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IOptionService _optionService;
        private readonly ICloseApplication _closeApplication;
        private readonly IEloquaService _eloquaService;
        private readonly IExternalProgramService _externalProgramService;
        private readonly IMarketingTipService _marketingTipService;
        private readonly IVersionCheckService _versionCheckService;
        private readonly IOptionRepository _optionRepository;
        private readonly IMarketFeatureService _marketFeatureService;

        /// <summary>
        /// Native name of the region matched in the constructor; it is inserted into the download
        /// step's title through string.Format.
        /// </summary>
        private readonly string _countryName;
        private string _iconAnimation;
        private string _initializationScreenTitle;
        private string _initializationScreenText;
        private string _initializationButtonConfirmationText;
        private string _initializationButtonRefusalText;
        private double _progressValue;
        /// <summary>
        /// Remote header of the data package, cached by CheckForDataPackageHeaderAsync and reused
        /// for the size label and for the modification date saved after a download.
        /// </summary>
        private DataPackageHeader _dataPackageHeader;
        /// <summary>
        /// Remote catalogue file info, cached by CheckForCatalogueFileInfoAsync; its size feeds the
        /// confirmation label and its modification date is saved after a catalogue download.
        /// </summary>
        private ZipFileInfoModel _catalogFileInfo;
        private IProgressDialog _progressGeneration;
        private ICommand _confirmationCommand;
        private ICommand _refusalCommand;
        /// <summary>
        /// Set by ViewDestroy so GoToMainViewModelAsync skips navigation when the view is being
        /// torn down.
        /// </summary>
        private bool _destroyLifecycleEventStarted;
        /// <summary>
        /// Guards ViewAppeared so the startup decision runs only the first time the view appears.
        /// </summary>
        private bool _viewAppeared;
        /// <summary>
        /// True when a package exists locally, whatever its age;
        /// DoRequiredInitializationsForDataPackageAsync also sets it once a package has been
        /// initialized, and the refusal logic relies on it.
        /// </summary>
        private bool _isDataPackageDownloadedOfAnyAge;
        private bool _isCatalogDownloadedOfAnyAge;
        /// <summary>
        /// Decided once in ViewAppeared; they choose the step ContinueInitializationAsync shows and
        /// which downloads OnDownloadDataPackageOrCatalogAsync runs.
        /// </summary>
        private bool _mustDownloadDataPackage;
        private bool _mustDownloadCatalog;
        /// <summary>
        /// Become true only after a download and installation in this session succeed; the failure
        /// step and the retry branch use them to tell which half failed.
        /// </summary>
        private bool _isDataPackageDownloadedAndInstalled;
        private bool _isCatalogDownloadedAndInstaled;
        private bool _isDownloadStarted;
        /// <summary>
        /// Running total of the download sizes shown on the confirmation button. It is nullable
        /// because the header and file-info sizes added to it are nullable.
        /// </summary>
        private long? _dataPackageAndCatalogTotalSize = 0;
        /// <summary>
        /// Set by SetFieldsForValidityInfo; an unsupported version blocks startup, while an
        /// obsolete one can be dismissed through the refusal button.
        /// </summary>
        private bool _isObsoleteVersion;
        private bool _isUnsupportedVersion;
        /// <summary>
        /// Whether a catalogue URI exists for the current market; when false, a missing catalogue
        /// does not stop the direct navigation in ViewAppeared.
        /// </summary>
        private bool _isECatalogAvailable;
        /// <summary>
        /// Backing field of InitializationStep; its value selects both the screen content and the
        /// command behaviour.
        /// </summary>
        private InitializationStep _initializationStep;

        public InitializationViewModel(IOpenIdService openIdService, IUserDialogs userDialogs, ICurrentProjectService currentProjectService, IProjectStateService projectStateService, IProjectService projectService, ICloseApplication closeApplication, IMvxNavigationService navigationService, IDataPackageService dataPackageService, IAnalyticsService analyticsService, IOptionService optionService, IEloquaService eloquaService, IExternalProgramService externalProgramService, IMarketingTipService marketingTipService, IVersionCheckService versionCheckService, IOptionRepository optionRepository, IMarketFeatureService marketFeatureService)
            : base(navigationService, userDialogs, analyticsService)
        {
            _openIdService = openIdService;
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _projectService = projectService;
            _dataPackageService = dataPackageService;
            _optionService = optionService;
            _closeApplication = closeApplication;
            _eloquaService = eloquaService;
            _externalProgramService = externalProgramService;
            _marketingTipService = marketingTipService;
            _versionCheckService = versionCheckService;
            _optionRepository = optionRepository;
            _marketFeatureService = marketFeatureService;

            // Takes the native name of the region whose package culture equals the user's data
            // culture. When no region matches, the name comes from the region whose culture is
            // "FR".
            if (_dataPackageService.AvailableRegions.Any(region => region.CultureInfo.DataPackageCulture == _optionService.DataCultureInfo.DataPackageCulture))
            {
                _countryName = _dataPackageService.AvailableRegions.FirstOrDefault(region => region.CultureInfo.DataPackageCulture == _optionService.DataCultureInfo.DataPackageCulture).NativeName;
            }
            else
            {
                _countryName = dataPackageService.AvailableRegions.FirstOrDefault(region => region.CultureInfo.DataPackageCulture == "FR").NativeName;
            }

            // When a download is forced, the service's headers and repository data are reset here
            // at construction, before ViewAppeared or any size lookup reads them.
            if (_optionService.IsDataDownloadRequired)
            {
                _dataPackageService.ResetHeadersAndRepositoryData();
            }
        }

        #region Properties

        /// <summary>
        /// Bound to the primary button; what it does depends on InitializationStep, as laid out in
        /// OnConfirmationCommandAsync.
        /// </summary>
        public ICommand ConfirmationCommand
        {
            get => _confirmationCommand;
            set => SetProperty(ref _confirmationCommand, value);
        }

        /// <summary>
        /// Bound to the secondary button; OnRefusalCommandAsync checks the version flags first and
        /// only then InitializationStep.
        /// </summary>
        public ICommand RefusalCommand
        {
            get => _refusalCommand;
            set => SetProperty(ref _refusalCommand, value);
        }

        /// <summary>
        /// Animation key shown on the screen, set per step in UpdateInitializationStepAsync and
        /// switched to the progress animation when a download starts.
        /// </summary>
        public string IconAnimation
        {
            get => _iconAnimation;
            set => SetProperty(ref _iconAnimation, value);
        }

        public string InitializationScreenTitle
        {
            get => _initializationScreenTitle;
            set => SetProperty(ref _initializationScreenTitle, value);
        }

        public string InitializationScreenText
        {
            get => _initializationScreenText;
            set => SetProperty(ref _initializationScreenText, value);
        }

        public string InitializationButtonConfirmationText
        {
            get => _initializationButtonConfirmationText;
            set => SetProperty(ref _initializationButtonConfirmationText, value);
        }

        public string InitializationButtonRefusalText
        {
            get => _initializationButtonRefusalText;
            set => SetProperty(ref _initializationButtonRefusalText, value);
        }

        /// <summary>
        /// Bar value computed by the download and unzip progress callbacks, which split the bar
        /// between the data package and the catalogue.
        /// </summary>
        public double ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }

        /// <summary>
        /// Set true when either download starts and back to false when it fails.
        /// </summary>
        public bool IsDownloadStarted
        {
            get => _isDownloadStarted;
            set => SetProperty(ref _isDownloadStarted, value);
        }

        /// <summary>
        /// Current screen state. UpdateInitializationStepAsync assigns it before filling the texts,
        /// and both commands read it to choose their action.
        /// </summary>
        public InitializationStep InitializationStep
        {
            get => _initializationStep;
            set => SetProperty(ref _initializationStep, value);
        }

        /// <summary>
        /// Data package URI; it is attached to the analytics events of both downloads.
        /// </summary>
        private string URL => _dataPackageService.GetDataPackageFileUri();

        #endregion

        #region View lifecycle events

        public override void ViewAppearing()
        {
            // The commands are created again on every appearance, so they exist before
            // ViewAppeared or a foreground event executes them.
            ConfirmationCommand = new MvxAsyncCommand(OnConfirmationCommandAsync);
            RefusalCommand = new MvxAsyncCommand(OnRefusalCommandAsync);
            base.ViewAppearing();
        }

        /// <summary>
        /// Runs the startup decision. It records the opening dates, works out what must be
        /// downloaded, reads the version verdict online or from storage, and then navigates
        /// directly or continues through the step logic.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            if (!_viewAppeared)
            {
                _viewAppeared = true;
                // VersionTracking.Track records the running version so
                // VersionTracking.CurrentVersion can be sent in the version check.
                VersionTracking.Track();

                // The last opening date is moved into the previous one before today is stored, and
                // both are saved together.
                _optionService.PreviousOpenedApplicationDate = _optionService.LastOpenedApplicationDate;
                _optionService.LastOpenedApplicationDate = DateTime.Today;
                _optionService.Save();

                _isDataPackageDownloadedOfAnyAge = _dataPackageService.GetLocalDataPackageLastModificationDate() != null;
                _isCatalogDownloadedOfAnyAge = _dataPackageService.GetLocalCatalogLastModificationDate() != null;
                // Nullable result: only an explicit false counts as outdated below. A null result
                // is treated as unknown.
                var isLastDataPackageDownloadedAsync = await _dataPackageService.IsLastDataPackageDownloadedAsync().ConfigureAwait(false);
                _isECatalogAvailable = _dataPackageService.CatalogUriExistsForCurrentMarket();
                // A package download is required when none is stored, when a download is forced,
                // or when the check says false. For example, a stored package with a null result
                // and no forced download does not need one.
                _mustDownloadDataPackage = !_isDataPackageDownloadedOfAnyAge || _optionService?.IsDataDownloadRequired == true || isLastDataPackageDownloadedAsync == false;
                // The catalogue has no freshness check; it is downloaded only when absent or when
                // a download is forced.
                _mustDownloadCatalog = !_isCatalogDownloadedOfAnyAge || _optionService?.IsDataDownloadRequired == true;
                // A package counts as the latest when the check says true, or when the check says
                // null but a package is stored. For example, null plus a stored package gives
                // true; null without one gives false.
                var isDataPackageDownloadedOfLastVersion = isLastDataPackageDownloadedAsync == true || (isLastDataPackageDownloadedAsync == null && _isDataPackageDownloadedOfAnyAge);

                // Online, the server verdict is fetched and stored. Offline, the verdict saved on
                // an earlier online start is used instead.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await CheckForAppVersionsAsync();

                    // An unsupported verdict is checked before an obsolete one, so when both flags
                    // are set the blocking screen wins.
                    if (_isUnsupportedVersion)
                    {
                        await UpdateInitializationStepAsync(InitializationStep.ApplicationVersionUnsupported);
                    }
                    else if (_isObsoleteVersion)
                    {
                        await UpdateInitializationStepAsync(InitializationStep.ApplicationVersionObsolete);
                    }
                    else
                    {
                        // Direct navigation needs a current package, a catalogue (unless the
                        // market has none), no forced download and no signed-in user. A signed-in
                        // user always goes through the step logic, which ends in
                        // GoToMainViewModelAsync and its token refresh.
                        if (isDataPackageDownloadedOfLastVersion && ((_isCatalogDownloadedOfAnyAge || !_isECatalogAvailable) && !_optionService.IsDataDownloadRequired && !_openIdService.IsAuthenticated))
                        {
                            // The launch screen comes first when either data-collection consent is
                            // still unanswered, or in the United Kingdom market when the accepted
                            // terms date is before the legal mentions publication date.
                            if (_optionService.IsFirebaseDataCollectionEnabled == null || _optionService.IsBatchDataCollectionEnabled == null || (_marketFeatureService.IsUnitedKingdomMarket && _optionService.GeneralTermsOfUseDate < _marketFeatureService.LegalMentionsPublicationDate))
                            {
                                await NavigationService.ReplaceImmediatelyAsync<InitializationAppLaunchViewModel>();
                            }
                            else if (!_optionRepository.IsFirstAppStart && !_optionRepository.HasUserAuthenticatedBefore && !_optionRepository.IsLoginCarouselDisplayed && !_openIdService.IsAuthenticated)
                            {
                                await NavigationService.ReplaceImmediatelyAsync<InitializationLoginCarouselViewModel>();
                            }
                            else
                            {
                                await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
                            }
                        }
                        else
                        {
                            // Anything missing, outdated or forced goes to the step logic, which
                            // may ask for downloads.
                            await ContinueInitializationAsync();
                        }
                    }
                }
                else
                {
                    // On a device that never completed an online check this is null, so both
                    // version flags stay false and startup continues.
                    var appValidity = _versionCheckService.GetApplicationValidity();

                    if (appValidity != null)
                    {
                        SetFieldsForValidityInfo(appValidity);
                    }

                    if (_isUnsupportedVersion)
                    {
                        await UpdateInitializationStepAsync(InitializationStep.ApplicationVersionUnsupported);
                    }
                    else if (_isObsoleteVersion)
                    {
                        await UpdateInitializationStepAsync(InitializationStep.ApplicationVersionObsolete);
                    }
                    else
                    {
                        // Same direct navigation rule as the online branch, applied with the
                        // stored version verdict.
                        if (isDataPackageDownloadedOfLastVersion && ((_isCatalogDownloadedOfAnyAge || !_isECatalogAvailable) && !_optionService.IsDataDownloadRequired && !_openIdService.IsAuthenticated))
                        {
                            if (_optionService.IsFirebaseDataCollectionEnabled == null || _optionService.IsBatchDataCollectionEnabled == null || (_marketFeatureService.IsUnitedKingdomMarket && _optionService.GeneralTermsOfUseDate < _marketFeatureService.LegalMentionsPublicationDate))
                            {
                                await NavigationService.ReplaceImmediatelyAsync<InitializationAppLaunchViewModel>();
                            }
                            else if (!_optionRepository.IsFirstAppStart && !_optionRepository.HasUserAuthenticatedBefore && !_optionRepository.IsLoginCarouselDisplayed && !_openIdService.IsAuthenticated)
                            {
                                await NavigationService.ReplaceImmediatelyAsync<InitializationLoginCarouselViewModel>();
                            }
                            else
                            {
                                await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
                            }
                        }
                        else
                        {
                            // Offline continuation can only use data already stored; it never
                            // starts a download.
                            await ContinueInitializationNoConnectionAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tears down startup state before the base class finishes destroying the view.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Resetting the step makes the command switches and the foreground handler ignore the
            // screen from now on, because no case handles Undefined.
            InitializationStep = InitializationStep.Undefined;
            _destroyLifecycleEventStarted = true;

            // The dialog is hidden before it is disposed, and the field is cleared so a second
            // destroy call skips this block.
            if (_progressGeneration is not null)
            {
                _progressGeneration.Hide();
                _progressGeneration.Dispose();
                _progressGeneration = null;
            }

            base.ViewDestroy(viewFinishing);
        }

        #endregion

        #region LifecycleEvents

        /// <summary>
        /// Resumes a download the user put off because of mobile data. If internet is back with a
        /// non-cellular-only connection while the mobile data warning is showing, the step moves to
        /// download and the confirmation command runs it.
        /// </summary>
        public void OnAppEnteredForeground()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && IsOnlyMobileDataActive() == false && InitializationStep == InitializationStep.MobileDataWarningForDataPackageAndCatalog)
            {
                // UpdateInitializationStepAsync assigns InitializationStep before its first await.
                // The step is therefore already DownloadDataPackageAndCatalog when the next line
                // executes the command, even though this task is not awaited.
                _ = UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                ConfirmationCommand.Execute(null);
            }
        }

        #endregion

        #region Initialization resoving

        /// <summary>
        /// With a stored package and no forced download, this initializes what is present and goes
        /// on if a catalogue is also stored. Without a stored package, it shows the no-internet
        /// warning.
        /// </summary>
        private async Task ContinueInitializationNoConnectionAsync()
        {
            if (_isDataPackageDownloadedOfAnyAge && !_optionService.IsDataDownloadRequired)
            {
                await UpdateInitializationStepAsync(InitializationStep.Initializing);
                await DoRequiredInitializationsForDataPackageAsync().ConfigureAwait(false);

                if (_isCatalogDownloadedOfAnyAge && !_optionService.IsDataDownloadRequired)
                {
                    await DoRequiredInitializationsForCatalogAsync().ConfigureAwait(false);
                    await GoToMainViewModelAsync();
                }
                else
                {
                    // The package is ready but the catalogue is not, so the download step is
                    // shown; confirming it offline switches to the no-internet warning.
                    await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                }
            }
            else
            {
                await UpdateInitializationStepAsync(InitializationStep.NoInternetWarningForDataPackageAndCatalog);
            }
        }

        /// <summary>
        /// Chooses a step from the two must-download flags. Both true asks for the full download;
        /// both false initializes and leaves; a due package alone offers an update; a due catalogue
        /// alone initializes the package and then checks the catalogue.
        /// </summary>
        private async Task ContinueInitializationAsync()
        {
            if (_mustDownloadDataPackage && _mustDownloadCatalog)
            {
                await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
            }
            else if (!_mustDownloadDataPackage && !_mustDownloadCatalog)
            {
                // Nothing to download: the stored data is initialized, and the catalogue only if
                // one is stored.
                await UpdateInitializationStepAsync(InitializationStep.Initializing);

                await DoRequiredInitializationsForDataPackageAsync().ConfigureAwait(false);

                if (_isCatalogDownloadedOfAnyAge)
                {
                    await DoRequiredInitializationsForCatalogAsync().ConfigureAwait(false);
                }

                // Users in the United Kingdom market whose accepted terms are older than the legal
                // mentions publication are sent to the launch screen instead of the main path.
                if (_marketFeatureService.IsUnitedKingdomMarket && _optionService.GeneralTermsOfUseDate < _marketFeatureService.LegalMentionsPublicationDate)
                {
                    await NavigationService.ReplaceImmediatelyAsync<InitializationAppLaunchViewModel>();
                }
                else
                {
                    await GoToMainViewModelAsync();
                }
            }
            else if (_mustDownloadDataPackage)
            {
                // Only the package is due here; the update step offers it, with its size added to
                // the button.
                await UpdateInitializationStepAsync(InitializationStep.DataPackageUpdateAvailable);
            }
            else
            {
                // Only the catalogue is due, so the stored package is initialized before the
                // catalogue is handled.
                await DoRequiredInitializationsForDataPackageAsync().ConfigureAwait(false);

                if (_isECatalogAvailable)
                {
                    if (_mustDownloadCatalog)
                    {
                        await UpdateInitializationStepAsync(InitializationStep.Initializing);
                        // Fetching the file info shows whether the server has a non-empty
                        // catalogue before the user is asked to download one.
                        await CheckForCatalogueFileInfoAsync();

                        // A known, non-zero size asks for the download. For example, a size of 0
                        // or no file info falls back to a stored catalogue if there is one.
                        if (_catalogFileInfo is not null && _catalogFileInfo.Size.HasValue && _catalogFileInfo.Size.Value != 0)
                        {
                            await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                        }
                        else
                        {
                            // With no usable remote size, a stored catalogue of any age is used.
                            // Without one, the download step is still shown.
                            if (_isCatalogDownloadedOfAnyAge)
                            {
                                await DoRequiredInitializationsForCatalogAsync().ConfigureAwait(false);
                                await GoToMainViewModelAsync();
                            }
                            else
                            {
                                await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                            }
                        }
                    }
                    else
                    {
                        await DoRequiredInitializationsForCatalogAsync().ConfigureAwait(false);
                        await GoToMainViewModelAsync();
                    }
                }
                else
                {
                    // Markets without a catalogue URI start without initializing a catalogue.
                    await GoToMainViewModelAsync();
                }
            }
        }

        /// <summary>
        /// Final startup step. It initializes the device database, then navigates to the main
        /// screen unless the view is being destroyed, refreshing the signed-in user's session on
        /// the way when possible.
        /// </summary>
        private async Task GoToMainViewModelAsync()
        {
            await DoRequiredInitializationsForDeviceDatabaseAsync().ConfigureAwait(false);

            // After ViewDestroy this skips navigation, but the projects below are still closed.
            if (_destroyLifecycleEventStarted == false)
            {
                // A set flag is cleared and saved here, so it lasts until one startup reaches this
                // point.
                if (_optionService.IsDataPackageDownloadedBasedOnLanguage)
                {
                    _optionService.IsDataPackageDownloadedBasedOnLanguage = false;
                    _optionService.Save();
                }

                // A signed-in user gets a token refresh when online. Offline, a retry dialog
                // appears that can also lead to the main screen.
                if (_openIdService.IsAuthenticated)
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        await ReconnectUserAsync();
                    }
                    else
                    {
                        await ShowErrorInfoReconnectUserAsync(AppResources.GlobalNoInternetConnection);
                    }
                }
                else
                {
                    await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
                }
            }

            // The current project and the project state are closed on every path through this
            // method, including when navigation was skipped.
            _currentProjectService.CloseProject();
            _projectStateService.CloseProject();
        }

        /// <summary>
        /// Asks the version service for a verdict on this platform, version and UI culture, and
        /// uses the first entry. SetFieldsForValidityInfo runs before the new verdict is stored, so
        /// its obsolete check compares against the verdict saved earlier. The stored verdict also
        /// serves the offline branch on a later start.
        /// </summary>
        private async Task CheckForAppVersionsAsync()
        {
            var versionCheckResult = await _versionCheckService.GetApplicationVersioningResponse(DeviceInfo.Platform.ToString(), VersionTracking.CurrentVersion, AppResources.Culture.Name);

            if (versionCheckResult is not null && versionCheckResult.Data.Any())
            {
                var applicationVersioning = versionCheckResult.Data.FirstOrDefault();

                if (applicationVersioning is not null)
                {
                    SetFieldsForValidityInfo(applicationVersioning.ApplicationValidity);
                    _versionCheckService.SetApplicationValidity(applicationVersioning.ApplicationValidity);
                }
            }
        }

        /// <summary>
        /// Sets the step first, then fills the bound texts for it. The two download-related steps
        /// also await size lookups, so their confirmation label can change after the step is
        /// already set.
        /// </summary>
        private async Task UpdateInitializationStepAsync(InitializationStep initializationStep)
        {
            InitializationStep = initializationStep;

            switch (initializationStep)
            {
                case InitializationStep.ApplicationVersionUnsupported:
                    IconAnimation = "UpdateApp";
                    InitializationScreenTitle = AppResources.InitializationScreenUnsupportedTitle;
                    InitializationScreenText = AppResources.InitializationScreenUnsupportedText;
                    InitializationButtonConfirmationText = AppResources.InitializationScreenUnsupportedButtonConfirmationText;
                    InitializationButtonRefusalText = AppResources.InitializationScreenUnsupportedButtonRefusalText;
                    break;
                // The obsolete step leaves InitializationScreenText untouched, so the changelog
                // written there by SetFieldsForValidityInfo stays on screen.
                case InitializationStep.ApplicationVersionObsolete:
                    IconAnimation = "UpdateApp";
                    InitializationScreenTitle = AppResources.InitializationScreenUnsupportedTitle;
                    InitializationButtonConfirmationText = AppResources.InitializationScreenUnsupportedButtonConfirmationText;
                    InitializationButtonRefusalText = AppResources.InitializationScreenObsoleteButtonRefusalText;
                    break;
                case InitializationStep.Initializing:
                    IconAnimation = "DownloadDatapackageAnimation";
                    InitializationScreenTitle = AppResources.InitializationScreenPrepareData;
                    InitializationScreenText = string.Empty;
                    InitializationButtonConfirmationText = string.Empty;
                    InitializationButtonRefusalText = string.Empty;
                    break;
                case InitializationStep.NoInternetWarningForDataPackageAndCatalog:
                    IconAnimation = "Offline";
                    InitializationScreenTitle = AppResources.InitializationOfflineTitle;
                    InitializationScreenText = AppResources.InitializationOfflineText;
                    InitializationButtonConfirmationText = AppResources.GlobalRetry;

                    // The refusal label offers to continue only after a package was installed in
                    // this session while a catalogue exists and no download is forced; otherwise
                    // it offers to close the app.
                    if (!_isDataPackageDownloadedAndInstalled)
                    {
                        InitializationButtonRefusalText = AppResources.InitializationOfflineCloseApp;
                    }
                    else if (_isCatalogDownloadedOfAnyAge && !_optionService.IsDataDownloadRequired)
                    {
                        InitializationButtonRefusalText = AppResources.InitializationErrorContinue;
                    }
                    else
                    {
                        InitializationButtonRefusalText = AppResources.InitializationOfflineCloseApp;
                    }
                    break;
                case InitializationStep.MobileDataWarningForDataPackageAndCatalog:
                    IconAnimation = "MobileData";
                    InitializationScreenTitle = AppResources.InitializationMobileDataTitle;
                    InitializationScreenText = AppResources.InitializationMobileDataText;
                    InitializationButtonConfirmationText = AppResources.InitializationMobileDataContinue;
                    InitializationButtonRefusalText = AppResources.GlobalTurnOnWiFi;
                    break;
                case InitializationStep.DownloadDataPackageAndCatalog:
                    IconAnimation = "DownloadDatapackageAnimation";
                    InitializationScreenTitle = string.Format(AppResources.InitializeDataPackageTitle, _countryName);
                    InitializationScreenText = AppResources.InitializeDataPackageText;
                    InitializationButtonConfirmationText = AppResources.InitializeDataPackageConfirmation;
                    InitializationButtonRefusalText = AppResources.InitializeDataPackageRefusal;
                    // The total restarts at zero each time the step is entered and adds only sizes
                    // that are known and non-zero. For example, a package of 30,000,000 and a
                    // catalogue of 12,000,000 show the converted 42,000,000; an unknown catalogue
                    // size shows only 30,000,000.
                    _dataPackageAndCatalogTotalSize = 0;

                    if (_mustDownloadDataPackage)
                    {
                        // The header is cached after the first lookup, so entering this step again
                        // does not repeat a remote request once a header was obtained.
                        await CheckForDataPackageHeaderAsync();

                        if (_dataPackageHeader != null && _dataPackageHeader.ContentLength != null && _dataPackageHeader.ContentLength != 0)
                        {
                            _dataPackageAndCatalogTotalSize += _dataPackageHeader?.ContentLength;
                        }
                    }

                    if (_mustDownloadCatalog)
                    {
                        await CheckForCatalogueFileInfoAsync();

                        if (_catalogFileInfo is not null && _catalogFileInfo.Size.HasValue && _catalogFileInfo.Size.Value != 0)
                        {
                            _dataPackageAndCatalogTotalSize += _catalogFileInfo.Size;
                        }
                    }

                    // No size suffix is shown when neither size is known.
                    if (_dataPackageAndCatalogTotalSize > 0)
                    {
                        InitializationButtonConfirmationText = $"{AppResources.InitializeDataPackageConfirmation} ({ByteSizeConverter.Convert(_dataPackageAndCatalogTotalSize)})";
                    }

                    break;
                case InitializationStep.DataPackageUpdateAvailable:
                    IconAnimation = "DatapackageUpdateAvailable";
                    InitializationScreenTitle = AppResources.InitializeDataPackageUpdateTitle;
                    InitializationScreenText = AppResources.InitializeDataPackageUpdateText;
                    InitializationButtonConfirmationText = AppResources.InitializationConfirmation;
                    InitializationButtonRefusalText = AppResources.InitializationRefusal;
                    // Only the package is counted on the update step, because the catalogue is not
                    // due on this path.
                    _dataPackageAndCatalogTotalSize = 0;

                    if (_mustDownloadDataPackage)
                    {
                        await CheckForDataPackageHeaderAsync();

                        if (_dataPackageHeader is not null && _dataPackageHeader.ContentLength.HasValue && _dataPackageHeader.ContentLength.Value != 0)
                        {
                            _dataPackageAndCatalogTotalSize += _dataPackageHeader.ContentLength;
                        }
                    }

                    if (_dataPackageAndCatalogTotalSize > 0)
                    {
                        InitializationButtonConfirmationText = $"{AppResources.InitializationConfirmation} ({ByteSizeConverter.Convert(_dataPackageAndCatalogTotalSize)})";
                    }

                    break;
                // Failure screen after a download or installation throws. The button keeps the
                // total from the last download step, and the labels depend on which half failed
                // and what older data is stored.
                case InitializationStep.DataPackageAndCatalogInstallFail:
                    IconAnimation = "DatapackageInstallFailed";
                    InitializationScreenTitle = AppResources.InitializationNewDatapackageFailedTitle;
                    InitializationScreenText = AppResources.InitializationNewDatapackageFailedText;
                    InitializationButtonConfirmationText = AppResources.InitializeDataPackageConfirmation;

                    // A null total is never greater than zero, so no size suffix is added.
                    if (_dataPackageAndCatalogTotalSize > 0)
                    {
                        InitializationButtonConfirmationText = $"{AppResources.InitializeDataPackageConfirmation} ({ByteSizeConverter.Convert(_dataPackageAndCatalogTotalSize)})";
                    }

                    // The package half failed. Continuing with older data is offered only when a
                    // package, a catalogue and no forced download are all in place; otherwise the
                    // plain refusal label is used.
                    if (!_isDataPackageDownloadedAndInstalled)
                    {
                        if (!_isDataPackageDownloadedOfAnyAge)
                        {
                            InitializationButtonRefusalText = AppResources.InitializeDataPackageRefusal;
                        }
                        else
                        {
                            if (_isCatalogDownloadedOfAnyAge && !_optionService.IsDataDownloadRequired)
                            {
                                InitializationScreenTitle = AppResources.InitializeUpdateDatapackageFailedTitle;
                                InitializationScreenText = AppResources.InitializeUpdateDatapackageFailedText;
                                InitializationButtonRefusalText = AppResources.InitializationErrorContinue;
                                InitializationButtonConfirmationText = AppResources.GlobalTryAgain;

                                if (_dataPackageAndCatalogTotalSize > 0)
                                {
                                    InitializationButtonConfirmationText = $"{AppResources.GlobalTryAgain} ({ByteSizeConverter.Convert(_dataPackageAndCatalogTotalSize)})";
                                }
                            }
                            else
                            {
                                InitializationButtonRefusalText = AppResources.InitializeDataPackageRefusal;
                            }
                        }
                    }
                    else if (!_isCatalogDownloadedAndInstaled)
                    {
                        if (_isCatalogDownloadedOfAnyAge && !_optionService.IsDataDownloadRequired)
                        {
                            InitializationScreenTitle = AppResources.InitializeUpdateDatapackageFailedTitle;
                            InitializationScreenText = AppResources.InitializeUpdateDatapackageFailedText;
                            InitializationButtonRefusalText = AppResources.InitializationErrorContinue;
                            InitializationButtonConfirmationText = AppResources.GlobalTryAgain;

                            if (_dataPackageAndCatalogTotalSize > 0)
                            {
                                InitializationButtonConfirmationText = $"{AppResources.GlobalTryAgain} ({ByteSizeConverter.Convert(_dataPackageAndCatalogTotalSize)})";
                            }
                        }
                        else
                        {
                            InitializationButtonRefusalText = AppResources.InitializeDataPackageRefusal;
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Button Command

        /// <summary>
        /// Confirmation action for the current step. Most branches recheck connectivity first and
        /// move to the no-internet or mobile-data warning instead of downloading.
        /// </summary>
        private async Task OnConfirmationCommandAsync()
        {
            switch (InitializationStep)
            {
                case InitializationStep.ApplicationVersionObsolete:
                case InitializationStep.ApplicationVersionUnsupported:
                    // Opens the store page for the running platform; a failed launch, or another
                    // platform, shows a not-available alert.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        if (!await Launcher.TryOpenAsync(new Uri(ConstantPlayStoreBrarorenRenroFenAppLink)))
                        {
                            await UserDialogs.AlertAsync(AppResources.GlobalErrorFeatureNotAvailable);
                        }
                    }
                    else if (Device.RuntimePlatform  == Device.iOS)
                    {
                        if (!await Launcher.TryOpenAsync(new Uri(ConstantAppleStoreBrarorenRenroFenAppLink)))
                        {
                            await UserDialogs.AlertAsync(AppResources.GlobalErrorFeatureNotAvailable);
                        }
                    }
                    else
                    {
                        await UserDialogs.AlertAsync(AppResources.GlobalErrorFeatureNotAvailable);
                    }
                    break;
                // Confirming the mobile data warning accepts cellular use: the step returns to
                // download and the download starts without another Wi-Fi check. Offline, nothing
                // changes.
                case InitializationStep.MobileDataWarningForDataPackageAndCatalog:
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                        await OnDownloadDataPackageOrCatalogAsync();
                    }
                    break;
                // Retry only moves back to the download step once internet is back; the user must
                // confirm again to start the download.
                case InitializationStep.NoInternetWarningForDataPackageAndCatalog:
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                    }
                    break;
                // Retrying after a failure repeats the failed half: the package path when it is
                // due and not installed, otherwise the catalogue alone.
                case InitializationStep.DataPackageAndCatalogInstallFail:
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (IsOnlyMobileDataActive())
                        {
                            await UpdateInitializationStepAsync(InitializationStep.MobileDataWarningForDataPackageAndCatalog);
                        }
                        else if (_mustDownloadDataPackage && !_isDataPackageDownloadedAndInstalled)
                        {
                            await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                            await OnDownloadDataPackageOrCatalogAsync();
                        }
                        else if (_mustDownloadCatalog && !_isCatalogDownloadedAndInstaled)
                        {
                            // Progress is reset because a catalogue-only download starts its bar
                            // at 0, not at the 50 it would start at after a package.
                            ProgressValue = 0;
                            await UpdateInitializationStepAsync(InitializationStep.DownloadDataPackageAndCatalog);
                            await OnDownloadCatalogAsync(isOnlyCatalogDownload: true);
                        }
                    }
                    else
                    {
                        await UpdateInitializationStepAsync(InitializationStep.NoInternetWarningForDataPackageAndCatalog);
                    }
                    break;
                // Starts the downloads on a connection that is not cellular-only, and warns
                // otherwise.
                case InitializationStep.DownloadDataPackageAndCatalog:
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (IsOnlyMobileDataActive())
                        {
                            await UpdateInitializationStepAsync(InitializationStep.MobileDataWarningForDataPackageAndCatalog);
                        }
                        else
                        {
                            await OnDownloadDataPackageOrCatalogAsync();
                        }
                    }
                    else
                    {
                        await UpdateInitializationStepAsync(InitializationStep.NoInternetWarningForDataPackageAndCatalog);
                    }
                    break;
                case InitializationStep.DataPackageUpdateAvailable:
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (IsOnlyMobileDataActive())
                        {
                            await UpdateInitializationStepAsync(InitializationStep.MobileDataWarningForDataPackageAndCatalog);
                        }
                        else
                        {
                            await OnDownloadDataPackageOrCatalogAsync();
                        }
                    }
                    else
                    {
                        await UpdateInitializationStepAsync(InitializationStep.NoInternetWarningForDataPackageAndCatalog);
                    }
                    break;
            }
        }

        /// <summary>
        /// True when a cellular profile is present and no WiFi profile is. For example, cellular
        /// plus ethernet gives true, and cellular plus WiFi gives false.
        /// </summary>
        private bool IsOnlyMobileDataActive()
        {
            var connectionProfiles = Connectivity.ConnectionProfiles;

            if (connectionProfiles.Contains(ConnectionProfile.Cellular) && !connectionProfiles.Contains(ConnectionProfile.WiFi))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refusal action. An unsupported version closes the app, an obsolete one is dismissed and
        /// startup continues, and every other step is handled by the switch.
        /// </summary>
        private async Task OnRefusalCommandAsync()
        {
            if (_isUnsupportedVersion)
            {
                _closeApplication.CloseApplication();
            }
            else if (_isObsoleteVersion)
            {
                // The obsolete flag is cleared first, so a later refusal reaches the step switch
                // instead of this branch.
                _isObsoleteVersion = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await ContinueInitializationAsync();
                }
                else
                {
                    await ContinueInitializationNoConnectionAsync();
                }
            }
            else
            {
                switch (InitializationStep)
                {
                    case InitializationStep.NoInternetWarningForDataPackageAndCatalog:
                    case InitializationStep.DownloadDataPackageAndCatalog:
                    case InitializationStep.DataPackageAndCatalogInstallFail:
                    case InitializationStep.DataPackageUpdateAvailable:
                        // Refusing a download lets the user go on only when an older package and
                        // catalogue exist and no download is forced. Both are initialized and
                        // startup proceeds; in every other case the app closes.
                        if (_isDataPackageDownloadedOfAnyAge && !_optionService.IsDataDownloadRequired)
                        {
                            if (_isCatalogDownloadedOfAnyAge && !_optionService.IsDataDownloadRequired)
                            {
                                await DoRequiredInitializationsForDataPackageAsync();
                                await DoRequiredInitializationsForCatalogAsync().ConfigureAwait(false);
                                await ShowNavigationDataShareStepAsync();
                            }
                            else
                            {
                                _closeApplication.CloseApplication();
                            }
                        }
                        else
                        {
                            _closeApplication.CloseApplication();
                        }
                        break;
                    case InitializationStep.MobileDataWarningForDataPackageAndCatalog:
                        // Refusing the mobile data warning opens the device settings, where Wi-Fi
                        // can be turned on; returning to the app is handled by
                        // OnAppEnteredForeground.
                        _externalProgramService.OpenDeviceSettings();
                        break;
                }
            }
        }

        /// <summary>
        /// Records that the data is in place, then leaves startup. The version map is read, changed
        /// and assigned back, so the option service's setter receives the change before Save.
        /// </summary>
        private async Task ShowNavigationDataShareStepAsync()
        {
            var downloadedDataPackageApplicationVersions = _optionService.DownloadedDataPackageApplicationVersions;
            // The key is the data culture's text form and the value is the application version.
            downloadedDataPackageApplicationVersions[_optionService.DataCultureInfo.ToString()] = _optionService.ApplicationVersion;
            _optionService.DownloadedDataPackageApplicationVersions = downloadedDataPackageApplicationVersions;
            _optionService.IsDataDownloadRequired = false;
            _optionService.Save();

            // This negates the launch-screen check in ViewAppeared. Both consents answered, and,
            // in the United Kingdom market, terms accepted no earlier than the legal mentions
            // publication, lead to the main path; anything else goes to the launch screen.
            if (_optionService.IsFirebaseDataCollectionEnabled != null && _optionService.IsBatchDataCollectionEnabled != null && (!_marketFeatureService.IsUnitedKingdomMarket || !(_optionService.GeneralTermsOfUseDate < _marketFeatureService.LegalMentionsPublicationDate)))
            {
                await GoToMainViewModelAsync();
            }
            else
            {
                await NavigationService.ReplaceImmediatelyAsync<InitializationAppLaunchViewModel>();
            }
        }

        /// <summary>
        /// Switches the screen to the download animation and starts whichever download is due. When
        /// both are due, the package download goes on to the catalogue by itself.
        /// </summary>
        private async Task OnDownloadDataPackageOrCatalogAsync()
        {
            IconAnimation = "DownloadProgressAnimation";
            InitializationScreenTitle = AppResources.InitializationDownloadProgressTitle;
            InitializationScreenText = AppResources.InitializationDownloadProgressText;

            if (_mustDownloadDataPackage)
            {
                await OnDownloadDataPackageAsync();
            }
            else if (_mustDownloadCatalog)
            {
                // True marks a catalogue-only download, so its progress fills the whole bar.
                await OnDownloadCatalogAsync(true);
            }
        }

        /// <summary>
        /// Downloads and unzips the data package, saves its modification date, initializes it, and
        /// then moves on to the catalogue or finishes startup. Any exception shows the failure
        /// step.
        /// </summary>
        private async Task OnDownloadDataPackageAsync()
        {
            var cancellationTokenSource = new CancellationTokenSource();
            ProgressValue = 0;
            IsDownloadStarted = true;

            // With a catalogue to follow, the package takes the first half of the bar: download
            // from 0 to 25 and unzip from 25 to 50, if each reports 0 to 100. Alone, it uses 0 to
            // 50 and 50 to 100.
            var divisionFactor = _mustDownloadCatalog ? 4 : 2;
            var progress = new Progress<double>(progressValue =>
            {
                ProgressValue = progressValue / divisionFactor;
            });

            var unzippingProgress = new Progress<double>(progressValue =>
            {
                ProgressValue = (_mustDownloadCatalog ? 25 : 50) + progressValue / divisionFactor;
            });

            try
            {
                InitializationButtonConfirmationText = string.Empty;
                InitializationButtonRefusalText = string.Empty;

                // The stream is disposed once unzipping into the data package folder ends, whether
                // or not unzipping succeeded.
                using (var dataPackageStream = await _dataPackageService.DownloadDataPackageAsync(progress, cancellationTokenSource.Token))
                {
                    await _dataPackageService.CloseDatabaseAndUnzipPackageAsync(dataPackageStream, Mvx.IoCProvider.Resolve<IDataFolderPath>().DataPackageFolderPath, unzippingProgress);
                }

                // The cached header, or one fetched now, supplies the modification date saved for
                // the installed package.
                await CheckForDataPackageHeaderAsync();

                if (_dataPackageHeader != null)
                {
                    if (_dataPackageHeader.LastModifiedDate != null)
                    {
                        _dataPackageService.SaveLastDataPackageModificationDate(_dataPackageHeader.LastModifiedDate.Value);
                    }
                }

                AnalyticsService.TrackEvent("Initialization", new Dictionary<string, string> { { "Download Data Package", "Success" }, { "URL", URL } });
                // An exception from initialization lands in the catch, so the installed flag stays
                // false and the failure step is shown.
                await DoRequiredInitializationsForDataPackageAsync();
                _isDataPackageDownloadedAndInstalled = true;

                if (_mustDownloadCatalog)
                {
                    await OnDownloadCatalogAsync();
                }
                else
                {
                    await DoRequiredInitializationsForCatalogAsync();
                    await ShowNavigationDataShareStepAsync();
                }
            }
            catch (Exception ex)
            {
                // The flags are reset so the failure step labels and the retry branch treat the
                // package as not installed.
                IsDownloadStarted = false;
                _isDataPackageDownloadedAndInstalled = false;
                AnalyticsService.TrackEvent("Initialization", new Dictionary<string, string> { { "Download Data Package", "Failure" }, { "URL", URL } });
                Logger.AddError(ex);
                await UpdateInitializationStepAsync(InitializationStep.DataPackageAndCatalogInstallFail);
            }
        }

        /// <summary>
        /// Downloads and unzips the catalogue for the market's URI, initializes it, saves its
        /// modification date, and then finishes startup. Any exception shows the failure step.
        /// </summary>
        private async Task OnDownloadCatalogAsync(bool isOnlyCatalogDownload = false)
        {
            string url = _marketFeatureService.GetCatalogFileUri();

            // With no catalogue URL for this market, nothing is downloaded and startup moves on
            // to the next screen.
            if (string.IsNullOrEmpty(url))
            {
                await ShowNavigationDataShareStepAsync();
                return;
            }

            var cancellationTokenSource = new CancellationTokenSource();
            IsDownloadStarted = true;
            // After a package download, the catalogue takes the second half: download from 50 to
            // 75 and unzip from 75 to 100. Alone, it uses 0 to 50 and 50 to 100.
            var divisionFactor = isOnlyCatalogDownload || !_mustDownloadDataPackage ? 2 : 4;

            var progress = new Progress<double>(progressValue =>
            {
                ProgressValue = (isOnlyCatalogDownload ? 0 : 50) + (progressValue / divisionFactor);
            });

            var unzippingProgress = new Progress<double>(progressValue =>
            {
                ProgressValue = (isOnlyCatalogDownload ? 50 : 75) + (progressValue / divisionFactor);
            });

            try
            {
                InitializationButtonConfirmationText = string.Empty;
                InitializationButtonRefusalText = string.Empty;
                IconAnimation = "DownloadProgressAnimation";
                InitializationScreenTitle = AppResources.InitializationDownloadProgressTitle;
                InitializationScreenText = AppResources.InitializationDownloadProgressText;

                // The stream is disposed once unzipping into the catalogue folder ends.
                using (var dataPackageStream = await _dataPackageService.DownloadCatalogAsync(url, progress, cancellationTokenSource.Token))
                {
                    await _dataPackageService.CloseDatabaseAndUnzipPackageAsync(dataPackageStream, Mvx.IoCProvider.Resolve<IDataFolderPath>().ValvoVanFolderPath, unzippingProgress);
                }

                // An exception from initialization after this line still reaches the catch, which
                // sets the flag back to false.
                _isCatalogDownloadedAndInstaled = true;
                await DoRequiredInitializationsForCatalogAsync().ConfigureAwait(false);

                // The catalogue file info is fetched here when no previous size check did, so the
                // modification date is saved on every path.
                await CheckForCatalogueFileInfoAsync();
                if (_catalogFileInfo?.LastModification != null)
                {
                    _dataPackageService.SaveLastCatalogModificationDate(_catalogFileInfo.LastModification.Value);
                }

                AnalyticsService.TrackEvent("Initialization", new Dictionary<string, string> { { "Download Catalog", "Success" }, { "URL", URL } });
                await ShowNavigationDataShareStepAsync();
            }
            catch (Exception ex)
            {
                // The flags are reset so a retry from the failure step takes the catalogue-only
                // branch.
                IsDownloadStarted = false;
                _isCatalogDownloadedAndInstaled = false;
                AnalyticsService.TrackEvent("Initialization", new Dictionary<string, string> { { "Download Catalog", "Failure" }, { "URL", URL } });
                Logger.AddError(ex);
                await UpdateInitializationStepAsync(InitializationStep.DataPackageAndCatalogInstallFail);
            }
        }

        #endregion

        #region ErrorHandling

        /// <summary>
        /// Offers Retry or Cancel. Retry without internet shows the same dialog again, and it
        /// repeats until the user cancels or internet returns; cancelling goes to the main screen
        /// while still signed in.
        /// </summary>
        private async Task ShowErrorInfoReconnectUserAsync(string message)
        {
            if (await UserDialogs.ConfirmAsync(message, null, AppResources.GlobalRetry, AppResources.GlobalCancel))
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await ReconnectUserAsync();
                }
                else
                {
                    await ShowErrorInfoReconnectUserAsync(message);
                }
            }
            else
            {
                await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
            }
        }

        /// <summary>
        /// Refreshes the access token and always ends on the main screen.
        /// </summary>
        private async Task ReconnectUserAsync()
        {
            var refreshAccessTokenResult = await _openIdService.RefreshAccessTokenAsync();

            // The login date is sent unless the refresh failed because the credentials were wrong;
            // any other outcome, including other failures, sends it.
            if (!refreshAccessTokenResult.IsAccessTokenRefreshed && refreshAccessTokenResult.AreCredentialsWrong)
            {
                await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
            }
            else
            {
                await _eloquaService.SendLoginDateAsync().ConfigureAwait(false);
                await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Fills the header cache once. A header the service already holds is reused when it has a
        /// non-zero length; otherwise a remote request is made. A null result leaves the cache
        /// empty, so the next call tries again.
        /// </summary>
        private async Task CheckForDataPackageHeaderAsync()
        {
            if (_dataPackageHeader is null)
            {
                if (_dataPackageService.DataPackageHeader != null && _dataPackageService.DataPackageHeader.ContentLength != null && _dataPackageService.DataPackageHeader.ContentLength.Value != 0)
                {
                    _dataPackageHeader = _dataPackageService.DataPackageHeader;
                }
                else
                {
                    _dataPackageHeader = await _dataPackageService.GetRemoteDataPackageHeadersAsync();
                }
            }
        }

        /// <summary>
        /// Same caching rule as the header lookup, applied to the catalogue file info and its size.
        /// </summary>
        private async Task CheckForCatalogueFileInfoAsync()
        {
            if (_catalogFileInfo is null)
            {
                if (_dataPackageService.CatalogFileInfo != null && _dataPackageService.CatalogFileInfo.Size != null && _dataPackageService.CatalogFileInfo.Size.Value != 0)
                {
                    _catalogFileInfo = _dataPackageService.CatalogFileInfo;
                }
                else
                {
                    _catalogFileInfo = await _dataPackageService.GetRemoteCatalogFileInfoAsync();
                }
            }
        }

        /// <summary>
        /// Marks a package as present, then initializes the database and resets the state built
        /// from it: marketing tips, options and the distribution tree services for the current
        /// market.
        /// </summary>
        private async Task DoRequiredInitializationsForDataPackageAsync()
        {
            _isDataPackageDownloadedOfAnyAge = true;
            await _dataPackageService.InitializeDatabaseAsync().ConfigureAwait(false);
            _marketingTipService.Clear();
            _optionService.Initialize();
            _currentProjectService.InitializeDistributionTreeService();
            _projectService.CreateDistributionTreeServiceForCurrentMarket();
            _currentProjectService.ResetListOfSwissProjectsWithElectricalTreeChanges();
        }

        /// <summary>
        /// Marks a catalogue as present and initializes it through the data package service.
        /// </summary>
        private async Task DoRequiredInitializationsForCatalogAsync()
        {
            _isCatalogDownloadedOfAnyAge = true;
            await _dataPackageService.InitializeValvovanAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Initializes the device database; GoToMainViewModelAsync awaits this before it navigates.
        /// </summary>
        private async Task DoRequiredInitializationsForDeviceDatabaseAsync()
        {
            await _dataPackageService.InitializeDeviceDatabaseAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Turns a version verdict into the two flags. Only the unsupported and obsolete states
        /// change anything, and the flags are never cleared here.
        /// </summary>
        private void SetFieldsForValidityInfo(ApplicationValidity applicationValidity)
        {
            switch (applicationValidity.ValidityState)
            {
                case ValidityState.Unsupported:
                    _isUnsupportedVersion = true;
                    break;
                case ValidityState.Obsolete:
                    // The obsolete screen shows when the new version differs from the stored
                    // verdict. For example, online with a stored 2.0 and a new 2.1 it shows;
                    // offline the verdict passed in is the stored one, so the versions match and
                    // it does not show again.
                    var storedValidityInfo = _versionCheckService.GetApplicationValidity();

                    if (storedValidityInfo != null)
                    {
                        if (storedValidityInfo.NewVersion != applicationValidity.NewVersion)
                        {
                            _isObsoleteVersion = true;
                            _versionCheckService.SetVersionCheckObsoleteScreenWasShown(true);
                            InitializationScreenText = applicationValidity.Changelog;
                        }
                    }
                    else if (!_versionCheckService.GetVersionCheckObsoleteScreenWasShown())
                    {
                        // With no stored verdict, the shown-once flag keeps the obsolete screen
                        // from repeating.
                        _isObsoleteVersion = true;
                        _versionCheckService.SetVersionCheckObsoleteScreenWasShown(true);
                        InitializationScreenText = applicationValidity.Changelog;
                    }
                    break;
            }
        }

        #endregion
    }
}
