/*
 * Collects, as compile-time constants, the text keys under which options are named, two default
 * values for labeling options and several folder names. Most key strings match IOptionRepository
 * property names by text, so a key and its property can be found together. The string, not the
 * constant's identifier, is the key. Because these are const, their values are copied into every
 * assembly that uses them, so changing one requires rebuilding those assemblies.
 */
using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Preferences
{
    /// <summary>
    /// Represents the static collection of option key names.
    /// </summary>
    public static class OptionKey
    {
        /// <summary>
        /// Default values sit beside the keys. This one is typed as the Catalog LabelingLogoType
        /// enum, which the using directive brings in, and it pairs with the LabelingLogoType key
        /// below.
        /// </summary>
        public const LabelingLogoType ConstantLabelingLogoTypeDefault = LabelingLogoType.BrarorenLogo;
        /// <summary>
        /// This is the default for the IsLabelConfiguratorPrintHorizontalLinesUsed key. Its false
        /// value equals default(bool).
        /// </summary>
        public const bool ConstantIsLabelConfiguratorPrintHorizontalLinesUsedDefault = false;

        /// <summary>
        /// From here on, each string is an option key that shares its text with the
        /// IOptionRepository property of the same name, such as LastInitializedDataPackage.
        /// </summary>
        public const string ConstantLastInitializedDataPackage = "LastInitializedDataPackage";
        public const string ConstantWebApiBaseUri = "WebApiBaseUri";
        public const string ConstantCatalogApiBaseUri = "CatalogApiBaseUri";
        public const string ConstantClientId = "ClientId";
        public const string ConstantEnvironmentName = "EnvironmentName";
        public const string ConstantOpenIdEnvironmentName = "OpenIdEnvironmentName";
        public const string ConstantClientSecret = "ClientSecret";
        public const string ConstantDataReadyTable = "DataReadyTable";
        public const string ConstantCatalogTable = "CatalogTable";
        public const string ConstantDownloadedDataPackageApplicationVersions = "DownloadedDataPackageApplicationVersions";
        public const string ConstantMarkingDirectionType = "MarkingDirectionType";
        public const string ConstantProductConnectionType = "ProductConnectionType";
        public const string ConstantLabelingTemplateType = "LabelingTemplateType";
        public const string ConstantVisionLabelingTemplateType = "VisionLabelingTemplateType";
        /// <summary>
        /// The text is exactly MeterboardLabelingTemplateType, with a lowercase b. Changing its
        /// case would give a different key wherever keys are compared case-sensitively.
        /// </summary>
        public const string ConstantMeterBoardLabelingTemplateType = "MeterboardLabelingTemplateType";
        public const string ConstantLabelHolderType = "LabelHolderType";
        public const string ConstantQuickConnectBusbarType = "QuickConnectBusbarType";
        public const string ConstantMarkingSheetType = "MarkingSheetType";
        public const string ConstantSynchronisationType = "SynchronisationType";
        public const string ConstantAccessToken = "AccessToken";
        public const string ConstantIdentityToken = "IdentityToken";
        public const string ConstantRefreshToken = "RefreshToken";
        public const string ConstantAccessTokenExpirationDate = "AccessTokenExpirationDate";
        public const string ConstantTimePeriod = "TimePeriod";
        public const string ConstantDownloadedDocumentsCounter = "DownloadedDocumentsCounter";
        public const string ConstantUseSystemProxy = "UseSystemProxy";
        public const string ConstantIsFirstProjectCreated = "IsFirstProjectCreated";
        public const string ConstantAuthenticatedUserProfile = "AuthenticatedUserProfile";
        public const string ConstantLastInstalledApplicationVersion = "LastInstalledApplicationVersion";
        public const string ConstantProjectsListFilterMode = "ProjectsListFilterMode";
        public const string ConstantLanguageCode = "LanguageCode";
        public const string ConstantCountryCode = "CountryCode";
        public const string ConstantAccountInformationCompany = "AccountInformationCompany";
        public const string ConstantAccountInformationElectrician = "AccountInformationElectrician";
        /// <summary>
        /// The key text is AccountInformationLogo, while the repository property is
        /// AccountLogoPath, so searching for the property name will not find this key.
        /// </summary>
        public const string ConstantAccountInformationLogo = "AccountInformationLogo";
        public const string ConstantLabelingLogoType = "LabelingLogoType";
        public const string ConstantCableType = "CableType";
        /// <summary>
        /// The identifier omits the word Opening, but the text includes it and matches the property
        /// IsInventoryOpeningTutorialShownOnce.
        /// </summary>
        public const string ConstantIsInventoryTutorialShownOnce = "IsInventoryOpeningTutorialShownOnce";
        public const string ConstantIsInventoryDetailsOpeningTutorialShownOnce = "IsInventoryDetailsOpeningTutorialShownOnce";
        public const string ConstantIsCreateDistributionBoardTutorialShownOnce = "IsCreateDistributionBoardTutorialShownOnce";
        public const string ConstantIsModifyDistributionBoardTutorialShownOnce = "IsModifyDistributionBoardTutorialShownOnce";
        public const string ConstantIsFirebaseDataCollectionEnabled = "IsFirebaseDataCollectionEnabled";
        public const string ConstantIsBatchDataCollectionEnabled = "IsBatchDataCollectionEnabled";
        public const string ConstantGeneralTermsOfUseDate = "GeneralTermsOfUseDate";
        public const string ConstantHasUserCreatedAnAlbum = "HasUserCreatedAnAlbum";
        public const string ConstantHasUserAuthenticatedBefore = "HasUserAuthenticatedBefore";
        public const string ConstantIsDataPackageDownloadedBasedOnLanguage = "IsDataPackageDownloadedBasedOnLanguage";
        public const string ConstantIsDataDownloadRequired = "IsDataDownloadRequired";
        public const string ConstantPreferredRcdCaliber = "PreferredRcdCaliber";
        public const string ConstantPreferredResidualCurrentDeviceType = "PreferredResidualCurrentDeviceType";
        public const string ConstantLastVersionBlockedPopUp = "LastVersionBlockedPopUp";

        /// <summary>
        /// These four keys pair by name with IsFtsPopulated and the three int iteration counters on
        /// the repository.
        /// </summary>
        public const string ConstantIsFtsPopulated = "IsFtsPopulated";
        public const string ConstantFullFtsCategoryIteration = "FullFtsCategoryIteration";
        public const string ConstantFullFtsProductIteration = "FullFtsProductIteration";
        public const string ConstantFtsProductDescriptionIteration = "FtsProductDescriptionIteration";

        public const string ConstantIsFirstAppStart = "IsFirstAppStart";
        public const string ConstantIsLoginCarouselDisplayed = "IsLoginCarouselDisplayed";
        /// <summary>
        /// No IOptionRepository property carries this name. The constant's identifier marks it as a
        /// folder path, like the folder constants further down.
        /// </summary>
        public const string ConstantValvoVanFolderPath = "Valvovan";

        /// <summary>
        /// These four texts do not match the names of the repository's LastVisited and Last search
        /// term properties. The link between them therefore cannot be seen from the names alone.
        /// </summary>
        public const string ConstantRecentlyViewedProductIds = "RecentlyViewedProductIds";
        public const string ConstantRecentlyViewedProjectProductIds = "RecentlyViewedProjectProductIds";
        /// <summary>
        /// Unlike every other key, these two texts begin with the word Constant. The stored key is
        /// the full string, and the shorter form would not match it.
        /// </summary>
        public const string ConstantRecentlyProductSearchTerms = "ConstantRecentlyProductSearchTerms";
        public const string ConstantRecentlyProjectProductSearchTerms = "ConstantRecentlyProjectProductSearchTerms";

        /// <summary>
        /// These are folder names rather than option keys, paired as full pictures and thumbnails,
        /// first for projects and then for inventory.
        /// </summary>
        public const string ConstantProjectPicturesFolderPath = "ProjectPictures";
        public const string ConstantProjectThumbnailsPicturesFolderPath = "ProjectThumbnailPictures";
        public const string ConstantInventoryPicturesFolderPath = "InventoryPictures";
        public const string ConstantInventoryThumbnailsPicturesFolderPath = "InventoryThumbnailPictures";

        public const string ConstantHagercadExportDate = "HagercadExportDate";
        /// <summary>
        /// The second text includes the word Strips, which its identifier leaves out. Neither text
        /// matches the repository's AreModularStripsRequired or AreEnclosureStripsRequired.
        /// </summary>
        public const string ConstantAreLabelConfiguratorModularStripsUsed = "AreLabelConfiguratorModularStripsUsed";
        public const string ConstantAreLabelConfiguratorEnclosureUsed = "AreLabelConfiguratorEnclosureStripsUsed";
        public const string ConstantIsLabelConfiguratorPrintHorizontalLinesUsed = "IsLabelConfiguratorPrintHorizontalLinesUsed";

        /// <summary>
        /// This key matches the repository's Guid-to-int dictionary property of the same name.
        /// </summary>
        public const string ConstantDistributionBoardNumberOfManuallyAddedProductsForProjects = "DistributionBoardNumberOfManuallyAddedProductsForProjects";

        /// <summary>
        /// These three keys match the repository's DateTime properties for application open dates
        /// and in-app review display.
        /// </summary>
        public const string ConstantLastOpenedApplicationDate = "LastOpenedApplicationDate";
        public const string ConstantPreviousOpenedApplicationDate = "PreviousOpenedApplicationDate";
        public const string ConstantLastInAppReviewDisplayDate = "LastInAppReviewDisplayDate";

        /// <summary>
        /// These three counters match int properties on the repository, one key per property.
        /// </summary>
        public const string ConstantNumberOfCreatedProjects = "NumberOfCreatedProjects";
        public const string ConstantTotalNumberOfPicturesAddedToAnyAlbum = "TotalNumberOfPicturesAddedToAnyAlbum";
        public const string ConstantNumberOfCreatedAlbums = "NumberOfCreatedAlbums";
    }
}
