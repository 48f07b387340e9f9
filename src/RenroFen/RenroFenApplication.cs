/*
 * Starts the MvvmCross application by blocking on an async sequence. The sequence registers
 * services in the IoC container, loads stored options and configures HTTP, the API base URI, the
 * culture, the data region, the local database and batch. It then decides whether the downloaded
 * data package and catalog may be opened. Instance fields carry state between steps:
 * InitializeCulture sets _isDefaultLanguageUsed and InitializeCountryCode reads it, while the two
 * validity flags are computed first and may then be cleared by CheckApplicationVersionAsync before
 * the databases are initialized. The order of steps matters, because every Resolve needs the
 * earlier registrations and several steps read options written by earlier ones. The sequence ends
 * by registering InitializationViewModel as the start screen.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Valvovan.Repository;
using DataLayer.Valvovan.Repository.Implementation;
using DataLayer.Portable;
using DataLayer.Portable.Helpers;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Infrastructure;
using Message.Portable;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.Services.Implementation.Analytics;
using RenroFen.Services.Implementation.Cryptography;
using RenroFen.Services.Implementation.DataPackage;
using RenroFen.Services.Implementation.DistributionBoard;
using RenroFen.Services.Implementation.Download;
using RenroFen.Services.Implementation.ValvoVan;
using RenroFen.Services.Implementation.Eloqua;
using RenroFen.Services.Implementation.Http;
using RenroFen.Services.Implementation.InventoryPictures;
using RenroFen.Services.Implementation.Labeling;
using RenroFen.Services.Implementation.LocalImage;
using RenroFen.Services.Implementation.Mail;
using RenroFen.Services.Implementation.MarketingTip;
using RenroFen.Services.Implementation.Navigation;
using RenroFen.Services.Implementation.ProjectPictures;
using RenroFen.Services.Implementation.Projects;
using RenroFen.Services.Implementation.Projects.Structure;
using RenroFen.Services.Implementation.Settings;
using RenroFen.Services.Implementation.Showroom;
using RenroFen.Services.Implementation.VersionCheck;
using RenroFen.Services.Implementation.WiringAccessories;
using RenroFen.ViewModels;
using SQLite;

namespace RenroFen
{
    public class RenroFenApplication : MvxApplication
    {
        #region Fields

        /// <summary>
        /// Application versions that force a sign-out when they replace a different, previously
        /// recorded version. For example, last installed "1.0.9" and current "1.1.1" logs out, but
        /// a first install with no recorded version does not.
        /// </summary>
        private static readonly string[] ApplicationVersionLogoutCoercion = new[] { "1.1.1" };
        /// <summary>
        /// Set by InitializeCulture when no available language matches the device, so
        /// InitializeCountryCode skips its language-based region fallback and keeps Region.Default.
        /// </summary>
        private bool _isDefaultLanguageUsed;
        /// <summary>
        /// Computed from the remote and local data package state, then possibly cleared by the
        /// version check; it gates opening the data package database.
        /// </summary>
        private bool _isValidDataPackageAvailable;
        /// <summary>
        /// True when a local catalog file exists, unless the version check clears it; it gates
        /// InitializeValvovanAsync.
        /// </summary>
        private bool _isValidCatalogAvailable;

        #endregion

        #region MvxApplication Inherited Methods

        /// <summary>
        /// Task.Run moves the async startup onto the thread pool and Wait blocks until it finishes,
        /// so the container is fully populated before MvvmCross continues; awaited continuations
        /// never need the blocked caller's thread, and any startup exception surfaces wrapped in an
        /// AggregateException from Wait.
        /// </summary>
        public override void Initialize()
        {
            Task.Run(async () => { await InitializeDependencyInjectionContainerAsync(); }).Wait();
        }

        #endregion

        #region Methods

        private async Task InitializeDependencyInjectionContainerAsync()
        {
            // Registration must come first because every following step resolves its services from
            // the container.
            RegisterServices();

            // The option repository is awaited before any later step resolves IOptionService and
            // reads or saves options.
            await InitializeOptionsAsync();
            InitializeHttpClient();
            InitializeApiUri();
            // Culture runs before the country code step, which reads both _isDefaultLanguageUsed
            // and the ApplicationCultureInfo stored here.
            InitializeCulture();
            InitializeCountryCode();
            // The SQLite connection is registered here, before any repository that needs it is
            // used by the data package service below.
            InitializeApplicationDatabase();
            InitializeBatch();


            var dataPackageService = Mvx.IoCProvider.Resolve<IDataPackageService>();

            // A nullable result: true, false, or null when the state of the last download is
            // unknown.
            var isLastDataPackageDownloaded = await dataPackageService.IsLastDataPackageDownloadedAsync();

            var doesLocalDataPackageExist = dataPackageService.GetLocalDataPackageLastModificationDate().HasValue;
            var doesCatalogExist = dataPackageService.GetLocalCatalogLastModificationDate().HasValue;

            // Traced: true gives valid; false gives invalid even if a local package exists; null
            // gives valid only when a local package file has a last modification date.
            _isValidDataPackageAvailable = (isLastDataPackageDownloaded == true) || (!isLastDataPackageDownloaded.HasValue && doesLocalDataPackageExist);
            _isValidCatalogAvailable = doesCatalogExist;

            // Must run after the flags are computed, since it may reset both to false, and before
            // they are used to open databases.
            await CheckApplicationVersionAsync();

            var optionService = Mvx.IoCProvider.Resolve<IOptionService>();

            if (_isValidDataPackageAvailable)
            {
                await dataPackageService.InitializeDatabaseAsync();

                // Options are only initialized once the data package database is open.
                optionService.InitializeIfNeeded();
            }

            if (_isValidCatalogAvailable)
            {
                await dataPackageService.InitializeValvovanAsync();
            }

            // The device database is initialized whatever the state of the data package and
            // catalog.
            await dataPackageService.InitializeDeviceDatabaseAsync();

            RegisterAppStart<InitializationViewModel>();
        }

        /// <summary>
        /// Registers services as lazy singletons, each constructed on its first Resolve, then
        /// registers repositories and factories found by naming convention.
        /// </summary>
        private void RegisterServices()
        {
            // Register singletons that can be used anywhere afterwards
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IInfringedRuleService, InfringedRuleService>();

            // Used Mvx.IoC.RegisterSingleton : Represent a singleton, shared amongst all instances of MvvmCross components
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IOptionService, OptionService>();

            // Services
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IHttpClientService, HttpClientService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IApiUriFactory, ApiUriFactory>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IApiService, ApiService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IOpenIdService, OpenIdService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILogger, LoggerService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILocalImageService, LocalImageService>();

            // Business
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectParametersService, ProjectParametersService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectService, ProjectService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectStateService, ProjectStateService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectStructureTreeService, ProjectStructureTreeService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectRoomService, ProjectRoomService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectBoardService, ProjectBoardService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectBoardNodeService, ProjectBoardNodeService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ICurrentProjectService, CurrentProjectService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectOpenService, ProjectOpenService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectSynchronizationService, ProjectSynchronizationService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectExportService, ProjectExportService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEnclosureComputingService, EnclosureComputingService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectStructureUpdateService, ProjectStructureUpdateService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IReportService, ReportService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IHouseholdTrunkingRuleCheckerService, HouseholdTrunkingRuleCheckerService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWiringAccessoriesTextureService, WiringAccessoriesTextureService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INavigationParameterService, NavigationParameterService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAppCenterAnalyticsService, AppCenterAnalyticsService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAnalyticsService, DefaultAnalyticsService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IContributorService, ContributorService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ITextRecognitionService, TextRecognitionService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAutomaticMarkingService, AutomaticMarkingService>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDataPackageService, DataPackageService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFileDownloaderService, FileDownloaderService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWiringAccessoriesService, WiringAccessoriesService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMarketFeatureService, MarketFeatureService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IValvovanProductService, ValvovanProductService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IValvovanProductFlagService, ValvovanProductFlagService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDocumentService, DocumentService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEloquaService, EloquaService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMailService, MailService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDeeplinkService, DeeplinkService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IVisionCabinetService, VisionCabinetService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IConsumerUnitService, ConsumerUnitService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProjectPicturesService, ProjectPicturesService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAlbumService, AlbumService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBusbarService, BusbarService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IInventoryPicturesService, InventoryPicturesService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISearchService, SearchService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEncodingHelper, EncodingHelper>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILabelingEnclosureService, LabelingEnclosureService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEnclosureService, EnclosureService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMarketingTipService, MarketingTipService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDistributionOverviewService, DistributionOverviewService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IShoppingListExportService, ShoppingListExportService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMD5Service, MD5Service>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IVersionCheckService, VersionCheckService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMeterBoardService, MeterBoardService>();
            // Register Repositories/Factories
            var appAssembly = Mvx.IoCProvider.Resolve<IAssemblyService>();

            // Types are scanned from the assembly that contains ISqliteRepository; every creatable
            // type whose name ends in "Repository" or "Factory" is registered against its
            // interfaces as a lazy singleton.
            var repositoryAndFactoryTypes = CreatableTypes(appAssembly.GetAssemblyFor(typeof(ISqliteRepository)));

            repositoryAndFactoryTypes
                .EndingWith("Repository")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            repositoryAndFactoryTypes
                .EndingWith("Factory")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // A second scan covers the assembly that contains ICategoryRepository, but only for
            // its repositories.
            CreatableTypes(appAssembly.GetAssemblyFor(typeof(ICategoryRepository)))
                .EndingWith("Repository")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // Without an argument, CreatableTypes scans the application's own assembly, here only
            // for types ending in "Factory".
            CreatableTypes()
                .EndingWith("Factory")
                .AsInterfaces()
                .RegisterAsLazySingleton();
        }

        private async Task InitializeOptionsAsync()
        {
            await Mvx.IoCProvider.Resolve<IOptionRepository>().InitializeAsync();
        }

        private void InitializeHttpClient()
        {
            Mvx.IoCProvider.Resolve<IHttpClientService>().Initialize();
        }

        private void InitializeApiUri()
        {
            var optionService = Mvx.IoCProvider.Resolve<IOptionService>();
            var apiUriFactory = Mvx.IoCProvider.Resolve<IApiUriFactory>();
            // The stored base URI is updated first, then handed to the factory that builds the API
            // addresses.
            optionService.UpdateWebApiBaseUriIfNeeded();
            apiUriFactory.SetWebApiBaseUri(optionService.WebApiBaseUri);
        }

        private void InitializeBatch()
        {
            Mvx.IoCProvider.Resolve<IBatchService>().InitializeBatch();
        }

        /// <summary>
        /// May sign the user out on specific upgrades, records the running version, and forces a
        /// data download when the package for the current data culture was fetched by another
        /// application version.
        /// </summary>
        private async Task CheckApplicationVersionAsync()
        {
            var openIdService = Mvx.IoCProvider.Resolve<IOpenIdService>();

            var optionService = Mvx.IoCProvider.Resolve<IOptionService>();

            // Sign out on application version upgrade on certain versions
            if (!string.IsNullOrEmpty(optionService.LastInstalledApplicationVersion)
                && optionService.LastInstalledApplicationVersion != optionService.ApplicationVersion
                && ApplicationVersionLogoutCoercion.Contains(optionService.ApplicationVersion))
            {
                await openIdService.LogoutAsync();
            }

            // The version is recorded after the check, so the forced sign-out happens only on the
            // first launch after the upgrade.
            optionService.LastInstalledApplicationVersion = optionService.ApplicationVersion;
            // The versions are keyed by the data culture name, such as "de-CH", which
            // InitializeCountryCode has already stored.
            var isDataPackageVersionKnown = optionService.DownloadedDataPackageApplicationVersions.TryGetValue(optionService.DataCultureInfo.ToString(), out string lastDataPackageApplicationVersion);
            // Both branches have the same effect. For example, a package downloaded under "1.2.0"
            // with the app now at "1.3.0", or no recorded entry at all, clears both flags and
            // requires a new download.
            if (isDataPackageVersionKnown
                && lastDataPackageApplicationVersion != optionService.ApplicationVersion)
            {
                _isValidCatalogAvailable = false;
                _isValidDataPackageAvailable = false;
                optionService.IsDataDownloadRequired = true;
            }
            else if (!isDataPackageVersionKnown)
            {
                _isValidCatalogAvailable = false;
                _isValidDataPackageAvailable = false;
                optionService.IsDataDownloadRequired = true;
            }
        }

        /// <summary>
        /// Opens the SQLite file "RenroFen.db" in the local storage folder and shares the
        /// connection through the container.
        /// </summary>
        private void InitializeApplicationDatabase()
        {
            var databasePath = Path.Combine(Mvx.IoCProvider.Resolve<IDataFolderPath>().LocalStorageFolderPath, "RenroFen.db");

            var databaseConnection = new RenroFenDatabaseConnection(databasePath, true);

            // It is registered as a singleton so every later Resolve of SQLiteAsyncConnection gets
            // this same connection.
            Mvx.IoCProvider.RegisterSingleton<SQLiteAsyncConnection>(databaseConnection);

            var projectHeaderRepository = Mvx.IoCProvider.Resolve<IProjectHeaderRepository>() as ISqliteRepository;

            // The project header repository receives the shared connection at startup.
            projectHeaderRepository.InitializeAsync(databaseConnection);
        }

        /// <summary>
        /// Chooses the application language: a stored culture wins; otherwise the device culture is
        /// matched against the available languages, first by full name, then by two-letter language
        /// code, falling back to localize.Default.
        /// </summary>
        private void InitializeCulture()
        {
            var optionService = Mvx.IoCProvider.Resolve<IOptionService>();

            var localize = Mvx.IoCProvider.Resolve<ILocalize>();

            var cultureInfo = ApplicationCultureInfo.Create(localize.Default);

            // Define Application Language
            if (optionService.ApplicationCultureInfo != null)
            {
                cultureInfo = optionService.ApplicationCultureInfo;

                // The translator is invalidated in both branches so that its texts follow the
                // culture chosen here.
                Translator.Instance.Invalidate();
            }
            else
            {
                var availableLanguages = localize.AvailableLanguages;

                var deviceLanguageCode = localize.PlatformCulture.ToString().ToLower();

                // Matching ignores case. For example, device "fr-BE" matches an available "fr-BE";
                // failing that, the language "fr" matches any available culture whose language is
                // French.
                var matchingCulture = availableLanguages.FirstOrDefault(culture => culture.ToString().ToLower() == deviceLanguageCode);

                if (matchingCulture == null)
                {
                    var deviceLanguageTwoLetterISO = localize.PlatformCulture.LanguageCode.ToLower();

                    matchingCulture = availableLanguages.FirstOrDefault(culture => culture.TwoLetterISOLanguageName.ToLower() == deviceLanguageTwoLetterISO);
                }

                if (matchingCulture != null)
                {
                    cultureInfo = ApplicationCultureInfo.Create(matchingCulture.ToString());
                }
                else
                {
                    // No match leaves the default culture in place and records that the default
                    // was used.
                    _isDefaultLanguageUsed = true;
                }

                // The choice is saved, so later launches take the stored-culture branch.
                optionService.ApplicationCultureInfo = cultureInfo;
                optionService.Save();

                Translator.Instance.Invalidate();
            }

            // Resources and the platform locale are both set to the culture chosen above.
            AppResources.Culture = new CultureInfo(cultureInfo.ToString());
            localize.SetLocale(AppResources.Culture);
        }

        /// <summary>
        /// Chooses the data region only once, since a stored DataCultureInfo returns early. The
        /// device culture is matched against the available regions, then the device country code is
        /// tried, and last a region built from the application language is used.
        /// </summary>
        private void InitializeCountryCode()
        {
            var optionService = Mvx.IoCProvider.Resolve<IOptionService>();

            if (optionService.DataCultureInfo != null)
            {
                return;
            }

            var localize = Mvx.IoCProvider.Resolve<ILocalize>();
            var dataPackageService = Mvx.IoCProvider.Resolve<IDataPackageService>();

            var dataRegion = Region.Default;
            var availableRegions = dataPackageService.AvailableRegions;

            var deviceCountryCode = localize.PlatformCulture.ToString().ToLower();

            // The first attempt compares full culture names without regard to case, for example
            // device "fr-ch" against region "fr-CH".
            var matchingRegion = availableRegions.FirstOrDefault(region => region.CultureInfo.ToString().ToLower() == deviceCountryCode);

            if (matchingRegion == null)
            {
                var deviceCountryTwoLetterISO = localize.PlatformCulture.LocaleCode.ToLower();
                
                // Switzerland and Belgium map to fixed regions. For example, device "it-CH" with
                // no "it-CH" region selects "de-CH" if that region is available.
                if (deviceCountryTwoLetterISO == "ch")
                {
                    matchingRegion = availableRegions.FirstOrDefault(region => region.CultureInfo.ToString() == "de-CH");
                }

                if (deviceCountryTwoLetterISO == "be")
                {
                    matchingRegion = availableRegions.FirstOrDefault(region => region.CultureInfo.ToString() == "fr-BE");
                }

                // If the fixed mappings found nothing, or the country is neither "ch" nor "be",
                // the region with the same two-letter region code is taken.
                if (matchingRegion == null)
                {
                    matchingRegion = availableRegions.FirstOrDefault(region => region.CultureInfo.TwoLetterISORegionName.ToLower() == deviceCountryTwoLetterISO);
                }
            }

            if (matchingRegion != null)
            {
                dataRegion = matchingRegion;
            }
            else if (!_isDefaultLanguageUsed)
            {
                var dataRegionForLanguage = new Region(ApplicationCultureInfo.GetCultureInfoForLanguage(optionService.ApplicationCultureInfo.TwoLetterISOLanguageName));

                if (dataRegionForLanguage != null)
                {
                    dataRegion = dataRegionForLanguage;

                    // Records that the region came from the language rather than from the device
                    // country.
                    optionService.IsDataPackageDownloadedBasedOnLanguage = true;
                }
            }

            // The region's culture is saved and becomes the key used by the version check for
            // downloaded packages.
            optionService.DataCultureInfo = dataRegion.CultureInfo;
            optionService.Save();
        }
        #endregion
    }
}
