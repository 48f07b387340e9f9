/*
 * Presents the app's persisted settings as typed properties over an IOptionRepository, with most
 * properties passing values straight through. Some properties add behaviour on top. Empty endpoint
 * and client strings fall back to a table of defaults, label template and holder types take a
 * market default the first time they are read, culture objects are cached after their first read,
 * and TimePeriod is range checked. Save asks the repository to persist through SaveOptions, and
 * several methods call it themselves. The recent-product and search-term lists are loaded into
 * fields by the Get methods, then changed and written back by the Update methods. Initialize
 * applies market- and culture-based defaults, and InitializeIfNeeded runs it only when the data
 * package culture has changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Preferences;
using MvvmCross;
using Xamarin.Essentials;
using DataLayerPreferenceHelper = DataLayer.Storage.Helpers.ApiEvironmentFactory;

namespace RenroFen.Services.Implementation.Settings
{
    public class OptionService : IOptionService
    {
        /// <summary>
        /// Inclusive bounds checked by the TimePeriod setter; a value outside them is dropped
        /// silently and the stored value stays as it was.
        /// </summary>
        private const int ConstantMinimumTimePeriod = 0;
        private const int ConstantMaximumTimePeriod = 3600;

        private readonly IOptionRepository _optionRepository;
        private readonly ISystemProperties _systemProperties;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ILabelingTemplateEnclosureFamilyRangeRepository _labelingTemplateEnclosureFamilyRangeRepository;
        /// <summary>
        /// In-memory copies of the four recent lists. Each Get method fills its field from the
        /// repository, and each Update method edits the field and writes the whole list back, so
        /// Get should run before Update for the update to build on the stored entries.
        /// </summary>
        private List<int> _lastVisitedProductsList;
        private List<int> _lastVisitedProjectProductsList;
        private List<string> _lastProductSearchTerms;
        private List<string> _lastProjectProductSearchTerms;
        /// <summary>
        /// Culture objects cached after the first successful read of ApplicationCultureInfo or
        /// DataCultureInfo; their setters replace them directly, so later reads skip the
        /// repository.
        /// </summary>
        private ApplicationCultureInfo _languageCultureInfo;
        private ApplicationCultureInfo _countryCultureInfo;
        /// <summary>
        /// Fallback values keyed by property name; nameof on a repository member yields just the
        /// member name, for example "DataReadyTable". The string getters below fall back to these
        /// entries when the stored value is empty, and Reset copies several of them back into the
        /// repository.
        /// </summary>
        private readonly Dictionary<string, object> _defaultValues = new Dictionary<string, object>
        {
            { nameof(WebApiBaseUri), ApiEnvironmentDefaultSettings.ProductionWebApiBaseUri },
            { nameof(CatalogApiBaseUri), "https://mobile.example/valvovan/api" },
            { nameof(EnvironmentName), ApiEnvironmentDefaultSettings.ProductionEnvironmentName },
            { nameof(ClientId), ApiEnvironmentDefaultSettings.ClientId },
            { nameof(ClientSecret), ApiEnvironmentDefaultSettings.DefaultClientSecret },
            { nameof(_optionRepository.DataReadyTable), new Dictionary<string, string>() },
            { nameof(_optionRepository.MarkingDirectionType), MarkingDirectionType.ReadingDirection },
            { nameof(_optionRepository.ProductConnectionType), ProductConnectionType.Standard },
            { nameof(_optionRepository.VisionLabelingTemplateType), LabelingTemplateType.DistributionBoardOnly },
            { nameof(_optionRepository.MarkingSheetType), MarkingSheetType.Class13 },
            { nameof(_optionRepository.SynchronisationType), SynchronisationType.NoSynchronisation },
            { nameof(_optionRepository.AccessToken), null },
            { nameof(_optionRepository.RefreshToken), null },
            { nameof(TimePeriod), "0" },
            { nameof(UseSystemProxy), false },
            { nameof(_optionRepository.ProjectsListFilterMode), MultiUserProjectFilterMode.AllProjects },
            { "RecentlyViewedProductIds", new List<int>() },
            { nameof(_optionRepository.OpenIdEnvironmentName), "Production" },
            { nameof(_optionRepository.LabelingLogoType), LabelingLogoType.Braroren },
            { nameof(_optionRepository.IsLabelConfiguratorPrintHorizontalLinesUsed), false }
        };

        public OptionService(
            IOptionRepository optionRepository,
            ISystemProperties systemProperties,
            IMarketFeatureService marketFeatureService,
            ILabelingTemplateEnclosureFamilyRangeRepository labelingTemplateEnclosureFamilyRangeRepository)
        {
            _optionRepository = optionRepository;
            _systemProperties = systemProperties;
            _marketFeatureService = marketFeatureService;
            _labelingTemplateEnclosureFamilyRangeRepository = labelingTemplateEnclosureFamilyRangeRepository;
            // Built once per service instance, so IsProductionEnvironnementSelected and
            // UpdateWebApiBaseUriIfNeeded both look environments up in this same list.
            ApiEnvironments = DataLayerPreferenceHelper.CreateApiEnvironmentList();
        }

        public IEnumerable<ApiEnvironment> ApiEnvironments { get; }

        public IEnumerable<OpenIdEnvironment> OpenIdEnvironments => _optionRepository.OpenIdEnvironments;

        public MarkingDirectionType MarkingDirectionType
        {
            get => _optionRepository.MarkingDirectionType;
            set => _optionRepository.MarkingDirectionType = value;
        }

        public bool UseSystemProxy
        {
            get => _optionRepository.UseSystemProxy;
            set => _optionRepository.UseSystemProxy = value;
        }

        public bool IsFirstProjectCreated
        {
            get => _optionRepository.IsFirstProjectCreated;
            set => _optionRepository.IsFirstProjectCreated = value;
        }

        public MultiUserProjectFilterMode ProjectsListFilterMode
        {
            get => _optionRepository.ProjectsListFilterMode;
            set => _optionRepository.ProjectsListFilterMode = value;
        }

        public ProductConnectionPreference ProductConnectionPreference
        {
            // Plain enum casts in both directions, so a stored value maps to the member of the
            // other enum with the same underlying number.
            get => (ProductConnectionPreference)_optionRepository.ProductConnectionType;
            set => _optionRepository.ProductConnectionType = (ProductConnectionType)value;
        }

        public bool AreEnclosureStripsRequired
        {
            get => _optionRepository.AreEnclosureStripsRequired;
            set => _optionRepository.AreEnclosureStripsRequired = value;
        }

        public LabelingTemplateType LabelingTemplatePreference
        {
            get
            {
                // Reading has a side effect: when nothing is stored yet, the market's default
                // template type is written and Save persists it. Later reads then return that
                // stored value.
                if (_optionRepository.LabelingTemplateType == LabelingTemplateType.None)
                {
                    _optionRepository.LabelingTemplateType = _marketFeatureService.DefaultLabelTemplateType;
                    Save();
                }

                return _optionRepository.LabelingTemplateType;
            }
            set => _optionRepository.LabelingTemplateType = value;
        }

        public LabelingTemplateType VisionLabelingTemplatePreference
        {
            get => _optionRepository.VisionLabelingTemplateType;
            set => _optionRepository.VisionLabelingTemplateType = value;
        }

        public LabelingTemplateType MeterBoardLabelingTemplatePreference
        {
            get => _optionRepository.MeterBoardLabelingTemplateType;
            set => _optionRepository.MeterBoardLabelingTemplateType = value;
        }

        public bool AreModularStripsRequired
        {
            get => _optionRepository.AreModularStripsRequired;
            set => _optionRepository.AreModularStripsRequired = value;
        }

        public LabelHolderType LabelHolderTypePreference
        {
            get
            {
                // Same lazy default as LabelingTemplatePreference: a None holder type is replaced
                // with the market default and saved during the read.
                if (_optionRepository.LabelHolderType == LabelHolderType.None)
                {
                    _optionRepository.LabelHolderType = _marketFeatureService.DefaultLabelHolderType;
                    Save();
                }

                return _optionRepository.LabelHolderType;
            }
            set => _optionRepository.LabelHolderType = value;
        }

        public LabelingLogoType LabelingLogoTypePreference
        {
            get => _optionRepository.LabelingLogoType;
            set => _optionRepository.LabelingLogoType = value;
        }

        public bool IsLabelConfiguratorPrintHorizontalLinesUsed
        {
            get => _optionRepository.IsLabelConfiguratorPrintHorizontalLinesUsed;
            set => _optionRepository.IsLabelConfiguratorPrintHorizontalLinesUsed = value;
        }

        public QuickConnectBusbarType QuickConnectBusbarType
        {
            get => _optionRepository.QuickConnectBusbarType;
            set => _optionRepository.QuickConnectBusbarType = value;
        }

        public MarkingSheetType MarkingSheetType
        {
            get => _optionRepository.MarkingSheetType;
            set => _optionRepository.MarkingSheetType = value;
        }

        public IUserProfile AuthenticatedUserProfile
        {
            get => _optionRepository.AuthenticatedUserProfile;
            set => _optionRepository.AuthenticatedUserProfile = value;
        }

        public SynchronisationPreference SynchronisationPreference
        {
            get => (SynchronisationPreference)_optionRepository.SynchronisationType;
            set => _optionRepository.SynchronisationType = (SynchronisationType)value;
        }

        public ApplicationCultureInfo ApplicationCultureInfo
        {
            get
            {
                // Returns the cached object when there is one; otherwise it is built from the
                // stored language code and cached.
                if (_languageCultureInfo != null)
                {
                    return _languageCultureInfo;
                }

                // Null, not a default culture, when no language code has been stored yet; callers
                // must handle a null result.
                if (string.IsNullOrEmpty(_optionRepository.LanguageCode))
                {
                    return null;
                }

                _languageCultureInfo = ApplicationCultureInfo.Create(_optionRepository.LanguageCode);
                return _languageCultureInfo;
            }
            set
            {
                _languageCultureInfo = value;
                // Only the string form reaches the repository; on a new instance the getter
                // rebuilds the object from it with ApplicationCultureInfo.Create.
                _optionRepository.LanguageCode = value.ToString();
            }
        }

        public ApplicationCultureInfo DataCultureInfo
        {
            get
            {
                // Same caching scheme as ApplicationCultureInfo, but keyed on the stored country
                // code, and likewise null when none is stored.
                if (_countryCultureInfo != null)
                {
                    return _countryCultureInfo;
                }

                if (string.IsNullOrEmpty(_optionRepository.CountryCode))
                {
                    return null;
                }

                _countryCultureInfo = ApplicationCultureInfo.Create(_optionRepository.CountryCode);
                return _countryCultureInfo;
            }
            set
            {
                _countryCultureInfo = value;
                _optionRepository.CountryCode = value.ToString();
            }
        }

        public string ApplicationVersion => _systemProperties.ApplicationVersion;

        public string BuildVersion => _systemProperties.BuildVersion;

        public string OsVersion => _systemProperties.OsVersion;

        public string MonoVersion => _systemProperties.MonoVersion;

        /// <summary>
        /// The parameter repository is resolved from the MvvmCross container on every read rather
        /// than held in a field, so it only has to be registered by the time this property is read.
        /// </summary>
        public string DataStructureVersion => Mvx.IoCProvider.Resolve<IParameterRepository>().DataStructureVersion;

        public string DataTimestamp => Mvx.IoCProvider.Resolve<IParameterRepository>().DataTimestamp;

        public string ProjectStructureVersion => "4.2.0";

        public string WebApiBaseUri
        {
            // A null or empty stored URI yields the table default; the entry is found by scanning
            // the dictionary for the matching key.
            get => !string.IsNullOrEmpty(_optionRepository.WebApiBaseUri)
                ? _optionRepository.WebApiBaseUri
                : _defaultValues.FirstOrDefault(p => p.Key == nameof(WebApiBaseUri)).Value as string;
            set => _optionRepository.WebApiBaseUri = value;
        }

        public string CatalogApiBaseUri
        {
            get => string.IsNullOrEmpty(_optionRepository.CatalogApiBaseUri)
                ? _defaultValues.FirstOrDefault(p => p.Key == nameof(CatalogApiBaseUri)).Value as string
                : _optionRepository.CatalogApiBaseUri;
            set => _optionRepository.CatalogApiBaseUri = value;
        }

        public string EnvironmentName
        {
            get => string.IsNullOrEmpty(_optionRepository.EnvironmentName)
                ? _defaultValues.FirstOrDefault(p => p.Key == nameof(EnvironmentName)).Value as string
                : _optionRepository.EnvironmentName;
            set => _optionRepository.EnvironmentName = value;
        }

        public string OpenIdEnvironmentName
        {
            get => string.IsNullOrEmpty(_optionRepository.OpenIdEnvironmentName)
                ? _defaultValues.FirstOrDefault(p => p.Key == nameof(OpenIdEnvironmentName)).Value as string
                : _optionRepository.OpenIdEnvironmentName;
            set => _optionRepository.OpenIdEnvironmentName = value;
        }

        public string ClientId
        {
            get
            {
                var clientId = _optionRepository.ClientId;
                // Uses the dictionary indexer, which works because the ClientId key is always
                // present in the defaults table.
                return string.IsNullOrEmpty(clientId) ? _defaultValues[nameof(ClientId)] as string : clientId;
            }
            set => _optionRepository.ClientId = value;
        }

        public string ClientSecret
        {
            get
            {
                var clientSecret = _optionRepository.ClientSecret;
                return string.IsNullOrEmpty(clientSecret) ? _defaultValues[nameof(ClientSecret)] as string : clientSecret;
            }
            set => _optionRepository.ClientSecret = value;
        }

        public string AccessToken
        {
            get => _optionRepository.AccessToken;
            set => _optionRepository.AccessToken = value;
        }

        public string IdentityToken
        {
            get => _optionRepository.IdentityToken;
            set => _optionRepository.IdentityToken = value;
        }

        public string RefreshToken
        {
            get => _optionRepository.RefreshToken;
            set => _optionRepository.RefreshToken = value;
        }

        public DateTime AccessTokenExpirationDate
        {
            get => _optionRepository.AccessTokenExpirationDate;
            set => _optionRepository.AccessTokenExpirationDate = value;
        }

        public string LastInstalledApplicationVersion
        {
            get => _optionRepository.LastInstalledApplicationVersion;
            set => _optionRepository.LastInstalledApplicationVersion = value;
        }

        public IDictionary<string, string> DownloadedDataPackageApplicationVersions
        {
            get => _optionRepository.DownloadedDataPackageApplicationVersions;
            set => _optionRepository.DownloadedDataPackageApplicationVersions = value;
        }

        /// <summary>
        /// Values outside 0..3600 are ignored: setting 3601 or -1 leaves the stored period
        /// unchanged, while 0 and 3600 are both accepted.
        /// </summary>
        public int TimePeriod
        {
            get => _optionRepository.TimePeriod;
            set
            {
                if (value >= ConstantMinimumTimePeriod && value <= ConstantMaximumTimePeriod)
                {
                    _optionRepository.TimePeriod = value;
                }
            }
        }

        public int DownloadedDocumentsCounter
        {
            get => _optionRepository.DownloadedDocumentsCounter;
            set => _optionRepository.DownloadedDocumentsCounter = value;
        }

        /// <summary>
        /// Held only by this instance and never written to the repository, so it resets to false
        /// whenever a new service is created.
        /// </summary>
        public bool IsProjectsListAnimationShownOnce { get; set; }

        public IContact AccountInformationCompany
        {
            get => _optionRepository.AccountInformationCompany;
            set => _optionRepository.AccountInformationCompany = value;
        }

        public IContact AccountInformationElectrician
        {
            get => _optionRepository.AccountInformationElectrician;
            set => _optionRepository.AccountInformationElectrician = value;
        }

        public string AccountLogoPath
        {
            get => _optionRepository.AccountLogoPath;
            set => _optionRepository.AccountLogoPath = value;
        }

        public CableType CableType
        {
            get => _optionRepository.CableType;
            set => _optionRepository.CableType = value;
        }

        public bool IsModifyDistributionBoardTutorialShownOnce
        {
            get => _optionRepository.IsModifyDistributionBoardTutorialShownOnce;
            set => _optionRepository.IsModifyDistributionBoardTutorialShownOnce = value;
        }

        public bool IsInventoryDetailsOpeningTutorialShownOnce
        {
            get => _optionRepository.IsInventoryDetailsOpeningTutorialShownOnce;
            set => _optionRepository.IsInventoryDetailsOpeningTutorialShownOnce = value;
        }

        public bool IsCreateDistributionBoardTutorialShownOnce
        {
            get => _optionRepository.IsCreateDistributionBoardTutorialShownOnce;
            set => _optionRepository.IsCreateDistributionBoardTutorialShownOnce = value;
        }

        public bool? IsFirebaseDataCollectionEnabled
        {
            get => _optionRepository.IsFirebaseDataCollectionEnabled;
            set => _optionRepository.IsFirebaseDataCollectionEnabled = value;
        }

        public bool? IsBatchDataCollectionEnabled
        {
            get => _optionRepository.IsBatchDataCollectionEnabled;
            set => _optionRepository.IsBatchDataCollectionEnabled = value;
        }

        public DateTime GeneralTermsOfUseDate
        {
            get => _optionRepository.GeneralTermsOfUseDate;
            set => _optionRepository.GeneralTermsOfUseDate = value;
        }

        public bool HasUserCreatedAnAlbum
        {
            get => _optionRepository.HasUserCreatedAnAlbum;
            set => _optionRepository.HasUserCreatedAnAlbum = value;
        }

        public bool HasUserAuthenticatedBefore
        {
            get => _optionRepository.HasUserAuthenticatedBefore;
            set => _optionRepository.HasUserAuthenticatedBefore = value;
        }

        public bool IsDataPackageDownloadedBasedOnLanguage
        {
            get => _optionRepository.IsDataPackageDownloadedBasedOnLanguage;
            set => _optionRepository.IsDataPackageDownloadedBasedOnLanguage = value;
        }

        public bool IsDataDownloadRequired
        {
            get => _optionRepository.IsDataDownloadReqiured;
            set => _optionRepository.IsDataDownloadReqiured = value;
        }

        public int PreferredRcdCaliber
        {
            get => _optionRepository.PreferredRcdCaliber;
            set => _optionRepository.PreferredRcdCaliber = value;
        }

        public ProductElectricalBehaviorType PreferredResidualCurrentDeviceType
        {
            get => _optionRepository.PreferredResidualCurrentDeviceType;
            set => _optionRepository.PreferredResidualCurrentDeviceType = value;
        }

        public string LastVersionBlockedPopUp
        {
            get => _optionRepository.LastVersionBlockedPopUp;
            set => _optionRepository.LastVersionBlockedPopUp = value;
        }

        public DateTime HagercadExportDate
        {
            get => _optionRepository.HagercadExportDate;
            set => _optionRepository.HagercadExportDate = value;
        }

        /// <summary>
        /// Finds the environment whose name equals EnvironmentName, which falls back to the default
        /// production name when nothing is stored, and reports that environment's IsProduction
        /// flag.
        /// </summary>
        public bool IsProductionEnvironnementSelected => ApiEnvironments.FirstOrDefault(environment => environment.Name == EnvironmentName).IsProduction;

        public IDictionary<System.Guid, int> DistributionBoardNumberOfManuallyAddedProductsForProjects
        {
            get => _optionRepository.DistributionBoardNumberOfManuallyAddedProductsForProjects;
            set => _optionRepository.DistributionBoardNumberOfManuallyAddedProductsForProjects = value;
        }

        public DateTime LastOpenedApplicationDate
        {
            get => _optionRepository.LastOpenedApplicationDate;
            set => _optionRepository.LastOpenedApplicationDate = value;
        }

        public DateTime PreviousOpenedApplicationDate
        {
            get => _optionRepository.PreviousOpenedApplicationDate;
            set => _optionRepository.PreviousOpenedApplicationDate = value;
        }

        public DateTime LastInAppReviewDisplayDate
        {
            get => _optionRepository.LastInAppReviewDisplayDate;
            set => _optionRepository.LastInAppReviewDisplayDate = value;
        }

        public int NumberOfCreatedProjects
        {
            get => _optionRepository.NumberOfCreatedProjects;
            set => _optionRepository.NumberOfCreatedProjects = value;
        }

        public int TotalNumberOfPicturesAddedToAnyAlbum
        {
            get => _optionRepository.TotalNumberOfPicturesAddedToAnyAlbum;
            set => _optionRepository.TotalNumberOfPicturesAddedToAnyAlbum = value;
        }

        public int NumberOfCreatedAlbums
        {
            get => _optionRepository.NumberOfCreatedAlbums;
            set => _optionRepository.NumberOfCreatedAlbums = value;
        }

        public bool IsInventoryOpeningTutorialShownOnce
        {
            get => _optionRepository.IsInventoryOpeningTutorialShownOnce;
            set => _optionRepository.IsInventoryOpeningTutorialShownOnce = value;
        }

        public void Save()
        {
            // Persists whatever the setters have written to the repository so far; the setters
            // themselves do not call this.
            _optionRepository.SaveOptions();
        }

        public void Reset()
        {
            // Restores the endpoint, identity, proxy and data-ready settings from the defaults
            // table. The data-ready table is replaced with the table's own dictionary instance.
            // Reset does not call Save itself.
            _optionRepository.DataReadyTable = _defaultValues[nameof(_optionRepository.DataReadyTable)] as IDictionary<string, string>;
            _optionRepository.WebApiBaseUri = _defaultValues[nameof(WebApiBaseUri)] as string;
            _optionRepository.EnvironmentName = _defaultValues[nameof(EnvironmentName)] as string;
            _optionRepository.ClientId = _defaultValues[nameof(ClientId)] as string;
            _optionRepository.ClientSecret = _defaultValues[nameof(ClientSecret)] as string;
            _optionRepository.UseSystemProxy = (bool)_defaultValues[nameof(UseSystemProxy)];
            _optionRepository.OpenIdEnvironmentName =
                _defaultValues[nameof(OpenIdEnvironmentName)] as string;

            // The token defaults in the table are null, so these guarded writes skip, and stored
            // tokens stay as they are after a reset.
            var accessToken = _defaultValues[nameof(AccessToken)] as string;
            if (!string.IsNullOrEmpty(accessToken))
            {
                _optionRepository.AccessToken = accessToken;
            }

            var refreshToken = _defaultValues[nameof(RefreshToken)] as string;
            if (!string.IsNullOrEmpty(refreshToken))
            {
                _optionRepository.RefreshToken = refreshToken;
            }

            // The default is kept as the string "0" and parsed, giving 0; this writes to the
            // repository directly, so it does not pass through the TimePeriod range check.
            var timePeriod = _defaultValues[nameof(TimePeriod)] as string;
            if (!string.IsNullOrEmpty(timePeriod))
            {
                _optionRepository.TimePeriod = int.Parse(timePeriod);
            }
        }

        /// <summary>
        /// Picks a template type in fixed precedence. A rail product group in a market without
        /// distribution boards always gets Modular. After that, vision projects get the vision
        /// preference and meter-board projects the meter-board preference. Otherwise the vision
        /// preference applies only when it is DistributionBoardOnly and the enclosure family range
        /// supports it, and any other case falls through to the general preference, which may
        /// lazily save a market default.
        /// </summary>
        public LabelingTemplateType GetLabelingTemplateType(
            bool isMeterBoardProject,
            bool isVisionProject,
            IEnclosureFamilyRange enclosureFamilyRange,
            bool isForRailProductGroup)
        {
            // Checked before the project flags, so a rail group in such a market gets Modular even
            // inside a vision or meter-board project.
            if (!_marketFeatureService.HasDistributionBoard && isForRailProductGroup)
            {
                return LabelingTemplateType.Modular;
            }

            if (isVisionProject)
            {
                return VisionLabelingTemplatePreference;
            }

            if (isMeterBoardProject)
            {
                return MeterBoardLabelingTemplatePreference;
            }

            // Example: a project that is neither vision nor meter-board, with vision preference
            // DistributionBoardOnly and a range the repository lists for that type, returns
            // DistributionBoardOnly. With a null range, or a range not listed, it returns
            // LabelingTemplatePreference.
            if (VisionLabelingTemplatePreference == LabelingTemplateType.DistributionBoardOnly && enclosureFamilyRange != null &&
                _labelingTemplateEnclosureFamilyRangeRepository.DoesFamilyRangeHaveLabelingType(
                    enclosureFamilyRange.Id,
                    VisionLabelingTemplatePreference))
            {
                return VisionLabelingTemplatePreference;
            }

            return LabelingTemplatePreference;
        }

        public void DefineDataPackageLastModificationDate(string culture, DateTimeOffset lastModificationDate)
        {
            // The table is read, changed and assigned back so that the repository's setter
            // receives the updated dictionary; an existing entry for the same culture is
            // overwritten.
            var dateTable = _optionRepository.DataReadyTable;
            // The "u" format turns a DateTimeOffset into UTC and writes a sortable string ending
            // in Z, so GetDataPackageLastModificationDate reads it back as the same instant with a
            // zero offset.
            dateTable[culture] = lastModificationDate.ToString("u");
            _optionRepository.DataReadyTable = dateTable;
        }

        public void DefineCatalogLastModificationDate(string culture, DateTimeOffset lastModificationDate)
        {
            // Same read-modify-assign pattern as the data-package table, but on the catalog table.
            var dateTable = _optionRepository.CatalogTable;
            dateTable[culture] = lastModificationDate.ToString("u");
            _optionRepository.CatalogTable = dateTable;
        }

        public DateTimeOffset? GetDataPackageLastModificationDate(string culture)
        {
            // Null when no date was ever recorded for the culture; otherwise the "u" string
            // written by DefineDataPackageLastModificationDate is parsed back.
            return _optionRepository.DataReadyTable.TryGetValue(culture, out var lastModificationDate) ?
                DateTimeOffset.Parse(lastModificationDate) :
                (DateTimeOffset?)null;
        }

        public DateTimeOffset? GetCatalogLastModificationDate(string culture)
        {
            // Counterpart of DefineCatalogLastModificationDate, returning null for a culture with
            // no recorded date.
            return _optionRepository.CatalogTable.TryGetValue(culture, out var lastModificationDate) ?
                DateTimeOffset.Parse(lastModificationDate) :
                (DateTimeOffset?)null;
        }

        /// <summary>
        /// Overwrites several stored preferences with market and culture defaults, records the
        /// culture it ran for, then saves. InitializeIfNeeded relies on that recorded culture to
        /// avoid running again. DataCultureInfo is read several times, so a data culture must
        /// already be set.
        /// </summary>
        public void Initialize()
        {
            // Overwritten on every run, so a user's marking direction is replaced each time the
            // data package culture changes.
            MarkingDirectionType = _marketFeatureService.DefaultMarkingDirectionType;

            // The "SE" data package gets the IecSpecial sheet; every other culture is reset to
            // Class13.
            if (DataCultureInfo.DataPackageCulture == "SE")
            {
                MarkingSheetType = MarkingSheetType.IecSpecial;
            }
            else
            {
                MarkingSheetType = MarkingSheetType.Class13;
            }

            // Only the two Swiss cultures switch to QuickConnect; for any other culture the stored
            // connection preference is left unchanged.
            if (DataCultureInfo.DataPackageCulture == "fr-CH" || DataCultureInfo.DataPackageCulture == "de-CH")
            {
                ProductConnectionPreference = ProductConnectionPreference.QuickConnect;
            }

            // In a market without distribution boards, both strip options are turned on when
            // neither is set; if either one is already true, both are left as they are.
            if (!_marketFeatureService.HasDistributionBoard && !AreModularStripsRequired && !AreEnclosureStripsRequired)
            {
                AreModularStripsRequired = true;
                AreEnclosureStripsRequired = true;
            }

            if (LabelingTemplatePreference == LabelingTemplateType.None)
            {
                _optionRepository.LabelingTemplateType = _marketFeatureService.DefaultLabelTemplateType;
            }

            if (LabelHolderTypePreference == LabelHolderType.None)
            {
                _optionRepository.LabelHolderType = _marketFeatureService.DefaultLabelHolderType;
            }

            // Recording the culture after the defaults are applied lets InitializeIfNeeded skip
            // the next call for this same culture.
            _optionRepository.LastInitializedDataPackage = DataCultureInfo.DataPackageCulture;

            Save();
        }

        public void InitializeIfNeeded()
        {
            // Runs Initialize when no culture has been recorded yet or when it differs from the
            // current one. For example, recorded "fr-CH" with current "de-CH" triggers it, while
            // recorded "de-CH" with current "de-CH" returns early.
            if (!string.IsNullOrWhiteSpace(_optionRepository.LastInitializedDataPackage) &&
                _optionRepository.LastInitializedDataPackage == DataCultureInfo.DataPackageCulture)
            {
                return;
            }

            Initialize();
        }

        /// <summary>
        /// Keeps at most three terms, most recent first, with no duplicates, and saves after each
        /// change.
        /// </summary>
        public void UpdateLastProductSearchTerms(string searchTerm)
        {
            if (_lastProductSearchTerms == null)
            {
                _lastProductSearchTerms = new List<string>();
            }

            // A repeated term is moved to the front rather than added again, and the list only
            // shrinks when the term is new. Example: [a, b, c] with "d" drops c and gives [d, a,
            // b]; with "b" it gives [b, a, c].
            if (_lastProductSearchTerms.Any(term => term == searchTerm))
            {
                _lastProductSearchTerms.RemoveAll(term => term == searchTerm);
            }
            else if (_lastProductSearchTerms.Count >= 3)
            {
                _lastProductSearchTerms.RemoveAt(_lastProductSearchTerms.Count() - 1);
            }

            _lastProductSearchTerms.Insert(0, searchTerm);

            // The whole cached list replaces the stored one, so entries loaded by
            // GetLastProductSearchTerms survive only if that method ran first on this instance.
            _optionRepository.LastProductSearchTerms = _lastProductSearchTerms;

            Save();
        }

        /// <summary>
        /// Same three-entry, most-recent-first scheme as UpdateLastProductSearchTerms, applied to
        /// the project search terms.
        /// </summary>
        public void UpdateLastProjectProductSearchTerms(string searchTerm)
        {
            if (_lastProjectProductSearchTerms == null)
            {
                _lastProjectProductSearchTerms = new List<string>();
            }

            if (_lastProjectProductSearchTerms.Any(term => term == searchTerm))
            {
                _lastProjectProductSearchTerms.RemoveAll(term => term == searchTerm);
            }
            else if (_lastProjectProductSearchTerms.Count >= 3)
            {
                _lastProjectProductSearchTerms.RemoveAt(_lastProjectProductSearchTerms.Count() - 1);
            }

            _lastProjectProductSearchTerms.Insert(0, searchTerm);

            _optionRepository.LastProjectProductSearchTerms = _lastProjectProductSearchTerms;

            Save();
        }

        /// <summary>
        /// Same most-recent-first scheme with a cap of ten product ids. Adding a new id to a full
        /// list of ten drops the oldest at the end; adding an id already present moves it to the
        /// front, so the count stays the same.
        /// </summary>
        public void UpdateLastVisitedProducts(int newProductId)
        {
            if (_lastVisitedProductsList == null)
            {
                _lastVisitedProductsList = new List<int>();
            }

            if (_lastVisitedProductsList.Any(productId => productId == newProductId))
            {
                _lastVisitedProductsList.RemoveAll(productId => productId == newProductId);
            }
            else if (_lastVisitedProductsList.Count >= 10)
            {
                _lastVisitedProductsList.RemoveAt(_lastVisitedProductsList.Count() - 1);
            }

            _lastVisitedProductsList.Insert(0, newProductId);

            _optionRepository.LastVisitedProductIdsList = _lastVisitedProductsList;

            Save();
        }

        /// <summary>
        /// Counterpart of UpdateLastVisitedProducts for products visited within projects, also
        /// capped at ten.
        /// </summary>
        public void UpdateLastVisitedProjectProducts(int newProductId)
        {
            if (_lastVisitedProjectProductsList == null)
            {
                _lastVisitedProjectProductsList = new List<int>();
            }

            if (_lastVisitedProjectProductsList.Any(productId => productId == newProductId))
            {
                _lastVisitedProjectProductsList.RemoveAll(productId => productId == newProductId);
            }
            else if (_lastVisitedProjectProductsList.Count >= 10)
            {
                _lastVisitedProjectProductsList.RemoveAt(_lastVisitedProjectProductsList.Count() - 1);
            }

            _lastVisitedProjectProductsList.Insert(0, newProductId);

            _optionRepository.LastVisitedProjectProductIdsList = _lastVisitedProjectProductsList;

            Save();
        }

        /// <summary>
        /// Writes an empty list without calling Save, so the change is persisted only by a later
        /// Save.
        /// </summary>
        public void ResetRecentlyViewedProducts()
        {
            _optionRepository.LastVisitedProductIdsList = new List<int>();
        }

        public void ResetRecentlyViewedProjectProducts()
        {
            _optionRepository.LastVisitedProjectProductIdsList = new List<int>();
        }

        public void ResetLastSearchedProductTerms()
        {
            _optionRepository.LastProductSearchTerms = new List<string>();
        }

        public void ResetLastSearchedProjectProductTerms()
        {
            _optionRepository.LastProjectProductSearchTerms = new List<string>();
        }

        public IEnumerable<int> GetLastVisitedProducts()
        {
            if (_optionRepository.LastVisitedProductIdsList != null)
            {
                // Copies the stored list into the cache field and returns that field, so the next
                // Update call starts from these entries.
                _lastVisitedProductsList = _optionRepository.LastVisitedProductIdsList.ToList();
                return _lastVisitedProductsList;
            }

            // Null, not an empty sequence, when the repository has no list.
            return null;
        }

        public IEnumerable<int> GetLastVisitedProjectProducts()
        {
            if (_optionRepository.LastVisitedProjectProductIdsList != null)
            {
                _lastVisitedProjectProductsList = _optionRepository.LastVisitedProjectProductIdsList.ToList();
                return _lastVisitedProjectProductsList;
            }

            return null;
        }

        public IEnumerable<string> GetLastProductSearchTerms()
        {
            if (_optionRepository.LastProductSearchTerms != null)
            {
                _lastProductSearchTerms = _optionRepository.LastProductSearchTerms.ToList();
                return _lastProductSearchTerms;
            }

            return null;
        }

        public IEnumerable<string> GetLastProjectProductSearchTerms()
        {
            if (_optionRepository.LastProjectProductSearchTerms != null)
            {
                _lastProjectProductSearchTerms = _optionRepository.LastProjectProductSearchTerms.ToList();
                return _lastProjectProductSearchTerms;
            }

            return null;
        }

        public void UpdateWebApiBaseUriIfNeeded()
        {
            // Only a URI that still ends in an API version (such as ".../api/v1") is replaced; any
            // other stored URI is kept.
            if (string.IsNullOrEmpty(WebApiBaseUri) || !Regex.IsMatch(WebApiBaseUri, "/[vV][1-9]$"))
            {
                return;
            }

            // The matching environment is found by the current EnvironmentName, which may be the
            // default production name.
            var environment = ApiEnvironments.FirstOrDefault(item => item.Name == EnvironmentName);

            // Nothing changes when the stored URI already equals the environment's URI.
            if (WebApiBaseUri == environment?.WebApiBaseUri)
            {
                return;
            }

            // Example: a stored ".../api/v1" for an environment whose URI differs is replaced with
            // that environment's URI and persisted at once.
            WebApiBaseUri = environment.WebApiBaseUri;
            _optionRepository.SaveOptions();
        }

        /// <summary>
        /// With the Conditional attribute, calls to this method are kept only in builds that define
        /// DEBUG_DEVELOPERS. It sets the flag to true only on a virtual Android or iOS device.
        /// </summary>
        [Conditional("DEBUG_DEVELOPERS")]
        private void CheckIfDevelopmentEnvironment(ref bool isDevelopmentEnvironment)
        {
            isDevelopmentEnvironment = DeviceInfo.DeviceType == DeviceType.Virtual &&
                                       (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS);
        }
    }
}
