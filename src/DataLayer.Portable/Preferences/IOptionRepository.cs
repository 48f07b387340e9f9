/*
 * Declares the app's stored preferences as read-write properties. They cover service endpoints,
 * sign-in tokens and expiry, labeling and board defaults, the user profile and account contacts,
 * tutorial and consent flags, recent product and search lists, search-index progress counters and
 * usage dates and counts. Three methods sit alongside the properties: InitializeAsync, SaveOptions
 * and RemoveByKey. OptionKey holds string constants whose text matches many of these property
 * names, and those constants are the natural arguments for RemoveByKey.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessories;
using ProductConnectionType = DataLayer.Portable.Catalog.ProductConnectionType;

namespace DataLayer.Portable.Preferences
{
    /// <summary>
    /// Represents the static repository of options.
    /// </summary>
    public interface IOptionRepository
    {
        /// <summary>
        /// Gets or sets the name of last downloaded package data.
        /// </summary>
        string LastInitializedDataPackage { get; set; }

        /// <summary>
        /// This property is get-only, so callers can read the environments but cannot replace them
        /// through this interface. OpenIdEnvironmentName is a separate settable string.
        /// </summary>
        IEnumerable<OpenIdEnvironment> OpenIdEnvironments { get; }

        string OpenIdEnvironmentName { get; set; }

        string WebApiBaseUri { get; set; }

        string CatalogApiBaseUri { get; set; }

        /// <summary>
        /// Base address of the mail service (SendGrid) when it is not the public one.
        /// </summary>
        string MailBaseUri { get; set; }

        /// <summary>
        /// Base address of a deep catalogue market's catalogue files when it is not the fixed one.
        /// </summary>
        string DeepCatalogBaseUri { get; set; }

        /// <summary>
        /// Gets or sets the environment name of the API that should be reached.
        /// </summary>
        string EnvironmentName { get; set; }

        bool UseSystemProxy { get; set; }

        bool IsFirstProjectCreated { get; set; }

        string ClientId { get; set; }

        string ClientSecret { get; set; }

        MarkingDirectionType MarkingDirectionType { get; set; }

        MarkingSheetType MarkingSheetType { get; set; }

        ProductConnectionType ProductConnectionType { get; set; }

        bool AreEnclosureStripsRequired { get; set; }

        LabelingTemplateType LabelingTemplateType { get; set; }

        /// <summary>
        /// The general, Vision and meter board template choices share one enum type but are held
        /// independently, so changing one leaves the others as they were.
        /// </summary>
        LabelingTemplateType VisionLabelingTemplateType { get; set; }

        LabelingTemplateType MeterBoardLabelingTemplateType { get; set; }

        bool AreModularStripsRequired { get; set; }

        LabelHolderType LabelHolderType { get; set; }

        QuickConnectBusbarType QuickConnectBusbarType { get; set; }

        /// <summary>
        /// Gets or sets the flag identifying if the project could be synchronized automatically or no.
        /// </summary>
        SynchronisationType SynchronisationType { get; set; }

        /// <summary>
        /// Both tables map string to string, and OptionKey names them DataReadyTable and
        /// CatalogTable.
        /// </summary>
        IDictionary<string, string> DataReadyTable { get; set; }

        IDictionary<string, string> CatalogTable { get; set; }

        string AccessToken { get; set; }

        string IdentityToken { get; set; }

        string RefreshToken { get; set; }

        /// <summary>
        /// DateTime is not nullable, so an expiration that was never set can only show up as
        /// default(DateTime), the minimum date.
        /// </summary>
        DateTime AccessTokenExpirationDate { get; set; }

        int TimePeriod { get; set; }

        int DownloadedDocumentsCounter { get; set; }

        IUserProfile AuthenticatedUserProfile { get; set; }

        string LastInstalledApplicationVersion { get; set; }

        /// <summary>
        /// Gets or sets the collection of downloaded data package application versions.
        /// </summary>
        IDictionary<string, string> DownloadedDataPackageApplicationVersions { get; set; }

        MultiUserProjectFilterMode ProjectsListFilterMode { get; set; }

        string LanguageCode { get; set; }

        string CountryCode { get; set; }

        IContact AccountInformationCompany { get; set; }

        IContact AccountInformationElectrician { get; set; }

        string AccountLogoPath { get; set; }

        CableType CableType { get; set; }

        bool IsInventoryOpeningTutorialShownOnce { get; set; }

        bool IsInventoryDetailsOpeningTutorialShownOnce { get; set; }

        bool IsCreateDistributionBoardTutorialShownOnce { get; set; }

        bool IsModifyDistributionBoardTutorialShownOnce { get; set; }

        /// <summary>
        /// This is nullable, so it has three states: true, false and null. Null is distinct from an
        /// explicit false.
        /// </summary>
        bool? IsFirebaseDataCollectionEnabled { get; set; }

        bool? IsBatchDataCollectionEnabled { get; set; }
        
        DateTime GeneralTermsOfUseDate { get; set; }

        bool HasUserCreatedAnAlbum { get; set; }

        bool HasUserAuthenticatedBefore { get; set; }

        bool IsDataPackageDownloadedBasedOnLanguage { get; set; }

        bool IsDataDownloadReqiured { get; set; }

        string LastVersionBlockedPopUp { get; set; }

        int PreferredRcdCaliber { get; set; }

        ProductElectricalBehaviorType PreferredResidualCurrentDeviceType { get; set; }

        /// <summary>
        /// The recent lists are typed as IEnumerable, so updating one means assigning a whole new
        /// sequence. The interface offers no way to add items in place.
        /// </summary>
        IEnumerable<int> LastVisitedProductIdsList { get; set; }

        IEnumerable<int> LastVisitedProjectProductIdsList { get; set; }

        IEnumerable<string> LastProductSearchTerms { get; set; }

        IEnumerable<string> LastProjectProductSearchTerms { get; set; }

        /// <summary>
        /// IsFtsPopulated is a flag, and the three counters that follow are plain ints that carry
        /// no range of their own.
        /// </summary>
        bool IsFtsPopulated { get; set; }

        int FullFtsCategoryIteration { get; set; }

        int FullFtsProductIteration { get; set; }

        int FtsProductDescriptionIteration { get; set; }

        bool IsFirstAppStart { get; set; }

        bool IsLoginCarouselDisplayed { get; set; }

        DateTime HagercadExportDate { get; set; }

        LabelingLogoType LabelingLogoType { get; set; }

        bool IsLabelConfiguratorPrintHorizontalLinesUsed { get; set; }

        /// <summary>
        /// The dictionary is keyed by Guid and holds one int count per key. Reading a Guid that is
        /// not present follows the IDictionary indexer rules rather than returning zero.
        /// </summary>
        IDictionary<Guid, int> DistributionBoardNumberOfManuallyAddedProductsForProjects { get; set; }

        DateTime LastOpenedApplicationDate { get; set; }

        DateTime PreviousOpenedApplicationDate { get; set; }

        DateTime LastInAppReviewDisplayDate { get; set; }

        int NumberOfCreatedProjects { get; set; }

        int TotalNumberOfPicturesAddedToAnyAlbum { get; set; }

        int NumberOfCreatedAlbums { get; set; }

        /// <summary>
        /// This is the only asynchronous member, and its result arrives as a bool once the returned
        /// task completes.
        /// </summary>
        Task<bool> InitializeAsync();

        /// <summary>
        /// It takes no arguments and returns nothing, so it acts on the repository's current values
        /// as a whole rather than on a single key.
        /// </summary>
        void SaveOptions();

        /// <summary>
        /// Because the parameter is params, callers can pass zero, one or several keys in a single
        /// call, for example RemoveByKey(OptionKey.ConstantAccessToken,
        /// OptionKey.ConstantRefreshToken).
        /// </summary>
        void RemoveByKey(params string[] list);
    }
}
