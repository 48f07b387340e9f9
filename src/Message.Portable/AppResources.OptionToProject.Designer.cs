namespace Message.Portable.Resources {
    public partial class AppResources {
        
        public static string OptionScreenCableType15Label {
            get {
                return ResourceManager.GetString("OptionScreenCableType15Label", resourceCulture);
            }
        }
        
        public static string OptionScreenCableType25Label {
            get {
                return ResourceManager.GetString("OptionScreenCableType25Label", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelApplicationVersion {
            get {
                return ResourceManager.GetString("OptionScreenLabelApplicationVersion", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelBuildVersion {
            get {
                return ResourceManager.GetString("OptionScreenLabelBuildVersion", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelConfiguration {
            get {
                return ResourceManager.GetString("OptionScreenLabelConfiguration", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelCountry {
            get {
                return ResourceManager.GetString("OptionScreenLabelCountry", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelGeneral {
            get {
                return ResourceManager.GetString("OptionScreenLabelGeneral", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelHelp {
            get {
                return ResourceManager.GetString("OptionScreenLabelHelp", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingModularStripIconAndMarkingText {
            get {
                return ResourceManager.GetString("OptionScreenLabelingModularStripIconAndMarkingText", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingModularStripIconAndMarkingTextDescription {
            get {
                return ResourceManager.GetString("OptionScreenLabelingModularStripIconAndMarkingTextDescription", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingModularStripIconAndMarkingTextTitle {
            get {
                return ResourceManager.GetString("OptionScreenLabelingModularStripIconAndMarkingTextTitle", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingModularStripOnlyMarkingText {
            get {
                return ResourceManager.GetString("OptionScreenLabelingModularStripOnlyMarkingText", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingModularStripOnlyMarkingTextDescription {
            get {
                return ResourceManager.GetString("OptionScreenLabelingModularStripOnlyMarkingTextDescription", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingModularStripOnlyMarkingTextTitle {
            get {
                return ResourceManager.GetString("OptionScreenLabelingModularStripOnlyMarkingTextTitle", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingTemplateIconAndOneTextLabel {
            get {
                return ResourceManager.GetString("OptionScreenLabelingTemplateIconAndOneTextLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingTemplateIconAndTwoTextsLabel {
            get {
                return ResourceManager.GetString("OptionScreenLabelingTemplateIconAndTwoTextsLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingTemplateOnlyTwoTextsLabel {
            get {
                return ResourceManager.GetString("OptionScreenLabelingTemplateOnlyTwoTextsLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel {
            get {
                return ResourceManager.GetString("OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelLanguage {
            get {
                return ResourceManager.GetString("OptionScreenLabelLanguage", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelMyCompanyProfile {
            get {
                return ResourceManager.GetString("OptionScreenLabelMyCompanyProfile", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelNotifications {
            get {
                return ResourceManager.GetString("OptionScreenLabelNotifications", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelOsVersion {
            get {
                return ResourceManager.GetString("OptionScreenLabelOsVersion", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelPrivacy {
            get {
                return ResourceManager.GetString("OptionScreenLabelPrivacy", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelProfile {
            get {
                return ResourceManager.GetString("OptionScreenLabelProfile", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelProjects {
            get {
                return ResourceManager.GetString("OptionScreenLabelProjects", resourceCulture);
            }
        }
        
        public static string OptionScreenLabelSynchronisation {
            get {
                return ResourceManager.GetString("OptionScreenLabelSynchronisation", resourceCulture);
            }
        }
        
        public static string OptionScreenMarkingDirectionBottomTopLabel {
            get {
                return ResourceManager.GetString("OptionScreenMarkingDirectionBottomTopLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenMarkingDirectionTopBottomLabel {
            get {
                return ResourceManager.GetString("OptionScreenMarkingDirectionTopBottomLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenPreferredResidualCurrentDeviceTypeRcbo {
            get {
                return ResourceManager.GetString("OptionScreenPreferredResidualCurrentDeviceTypeRcbo", resourceCulture);
            }
        }
        
        public static string OptionScreenPreferredResidualCurrentDeviceTypeRccb {
            get {
                return ResourceManager.GetString("OptionScreenPreferredResidualCurrentDeviceTypeRccb", resourceCulture);
            }
        }
        
        public static string OptionScreenProductConnectionQuickConnectLabel {
            get {
                return ResourceManager.GetString("OptionScreenProductConnectionQuickConnectLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenProductConnectionWithScrewLabel {
            get {
                return ResourceManager.GetString("OptionScreenProductConnectionWithScrewLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenQuickConnectBusBarHorizontalLabel {
            get {
                return ResourceManager.GetString("OptionScreenQuickConnectBusBarHorizontalLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenQuickConnectBusBarHorizontalVerticalLabel {
            get {
                return ResourceManager.GetString("OptionScreenQuickConnectBusBarHorizontalVerticalLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenQuickConnectBusBarNoneLabel {
            get {
                return ResourceManager.GetString("OptionScreenQuickConnectBusBarNoneLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenSynchronisationAutomaticLabel {
            get {
                return ResourceManager.GetString("OptionScreenSynchronisationAutomaticLabel", resourceCulture);
            }
        }
        
        public static string OptionScreenSynchronisationManualLabel {
            get {
                return ResourceManager.GetString("OptionScreenSynchronisationManualLabel", resourceCulture);
            }
        }
        
        public static string OptionsScreenDataPackageChangeQuestions {
            get {
                return ResourceManager.GetString("OptionsScreenDataPackageChangeQuestions", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelCableType {
            get {
                return ResourceManager.GetString("OptionsScreenLabelCableType", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelingModularStripType {
            get {
                return ResourceManager.GetString("OptionsScreenLabelingModularStripType", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelLabelingForDistributionTemplate {
            get {
                return ResourceManager.GetString("OptionsScreenLabelLabelingForDistributionTemplate", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelLabelingTemplate {
            get {
                return ResourceManager.GetString("OptionsScreenLabelLabelingTemplate", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelMarkingDirection {
            get {
                return ResourceManager.GetString("OptionsScreenLabelMarkingDirection", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelMarkingSheet {
            get {
                return ResourceManager.GetString("OptionsScreenLabelMarkingSheet", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelMeterboardLabelingTemplate {
            get {
                return ResourceManager.GetString("OptionsScreenLabelMeterboardLabelingTemplate", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelPrintingOptions {
            get {
                return ResourceManager.GetString("OptionsScreenLabelPrintingOptions", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelProductPreferences {
            get {
                return ResourceManager.GetString("OptionsScreenLabelProductPreferences", resourceCulture);
            }
        }
        
        public static string OptionsScreenLabelVisionLabelingTemplate {
            get {
                return ResourceManager.GetString("OptionsScreenLabelVisionLabelingTemplate", resourceCulture);
            }
        }
        
        public static string OptionsScreenMarkingSheetStandard {
            get {
                return ResourceManager.GetString("OptionsScreenMarkingSheetStandard", resourceCulture);
            }
        }
        
        public static string OptionsScreenMarkingSheetTechnicalInformation {
            get {
                return ResourceManager.GetString("OptionsScreenMarkingSheetTechnicalInformation", resourceCulture);
            }
        }
        
        public static string OptionsScreenPreferredRcdCaliber {
            get {
                return ResourceManager.GetString("OptionsScreenPreferredRcdCaliber", resourceCulture);
            }
        }
        
        public static string OptionsScreenPreferredRcdType {
            get {
                return ResourceManager.GetString("OptionsScreenPreferredRcdType", resourceCulture);
            }
        }
        
        public static string OptionsScreenQuickConnectBusbar {
            get {
                return ResourceManager.GetString("OptionsScreenQuickConnectBusbar", resourceCulture);
            }
        }
        
        public static string PdfServiceUnavailableViewerMessage {
            get {
                return ResourceManager.GetString("PdfServiceUnavailableViewerMessage", resourceCulture);
            }
        }
        
        public static string PdfServiceUnavailableViewerTitle {
            get {
                return ResourceManager.GetString("PdfServiceUnavailableViewerTitle", resourceCulture);
            }
        }
        
        public static string PhotovoltaicProtectionValidatorError {
            get {
                return ResourceManager.GetString("PhotovoltaicProtectionValidatorError", resourceCulture);
            }
        }
        
        public static string PictureDetailsScreenDeleteQuestion {
            get {
                return ResourceManager.GetString("PictureDetailsScreenDeleteQuestion", resourceCulture);
            }
        }
        
        public static string PlateOptionsCenterDistances {
            get {
                return ResourceManager.GetString("PlateOptionsCenterDistances", resourceCulture);
            }
        }
        
        public static string PlateOptionsDirections {
            get {
                return ResourceManager.GetString("PlateOptionsDirections", resourceCulture);
            }
        }
        
        public static string PlateOptionsGroupedMechanisms {
            get {
                return ResourceManager.GetString("PlateOptionsGroupedMechanisms", resourceCulture);
            }
        }
        
        public static string PlateOptionsHorizontal {
            get {
                return ResourceManager.GetString("PlateOptionsHorizontal", resourceCulture);
            }
        }
        
        public static string PlateOptionsHorizontalByGang {
            get {
                return ResourceManager.GetString("PlateOptionsHorizontalByGang", resourceCulture);
            }
        }
        
        public static string PlateOptionsHorizontalByModule {
            get {
                return ResourceManager.GetString("PlateOptionsHorizontalByModule", resourceCulture);
            }
        }
        
        public static string PlateOptionsOptionsClawLabel {
            get {
                return ResourceManager.GetString("PlateOptionsOptionsClawLabel", resourceCulture);
            }
        }
        
        public static string PlateOptionsOptionsLabel {
            get {
                return ResourceManager.GetString("PlateOptionsOptionsLabel", resourceCulture);
            }
        }
        
        public static string PlateOptionsOptionsMultipleMechanismsLabel {
            get {
                return ResourceManager.GetString("PlateOptionsOptionsMultipleMechanismsLabel", resourceCulture);
            }
        }
        
        public static string PlateOptionsPlate {
            get {
                return ResourceManager.GetString("PlateOptionsPlate", resourceCulture);
            }
        }
        
        public static string PlateOptionsVertical {
            get {
                return ResourceManager.GetString("PlateOptionsVertical", resourceCulture);
            }
        }
        
        public static string PopupProjectFilterAllProjects {
            get {
                return ResourceManager.GetString("PopupProjectFilterAllProjects", resourceCulture);
            }
        }
        
        public static string PopupProjectFilterCreatedByMe {
            get {
                return ResourceManager.GetString("PopupProjectFilterCreatedByMe", resourceCulture);
            }
        }
        
        public static string PopupProjectFilterSharedWithMe {
            get {
                return ResourceManager.GetString("PopupProjectFilterSharedWithMe", resourceCulture);
            }
        }
        
        public static string PopupProjectFilterTitle {
            get {
                return ResourceManager.GetString("PopupProjectFilterTitle", resourceCulture);
            }
        }
        
        public static string PowerNetwork1PN {
            get {
                return ResourceManager.GetString("PowerNetwork1PN", resourceCulture);
            }
        }
        
        public static string PowerNetwork3PN {
            get {
                return ResourceManager.GetString("PowerNetwork3PN", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelCaliber {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelCaliber", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelConnections {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelConnections", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelCutOutFuse {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelCutOutFuse", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelIncomingSupply {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelIncomingSupply", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelMainIncomingDevice {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelMainIncomingDevice", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelPower {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelPower", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelPowerSupply {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelPowerSupply", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelPowerSystem {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelPowerSystem", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelTreshold {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelTreshold", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenLabelType {
            get {
                return ResourceManager.GetString("PowerSourceScreenLabelType", resourceCulture);
            }
        }
        
        public static string PowerSourceScreenTitlePowerSupply {
            get {
                return ResourceManager.GetString("PowerSourceScreenTitlePowerSupply", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenDeletedFromDownloads {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenDeletedFromDownloads", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenDeletedSuccessTitle {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenDeletedSuccessTitle", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenDeleteFromMyDevice {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenDeleteFromMyDevice", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenDownloadFailed {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenDownloadFailed", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenDownloadInProgress {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenDownloadInProgress", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenDownloadOnMyDevice {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenDownloadOnMyDevice", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenLogin {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenLogin", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenLoginRequest {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenLoginRequest", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenNoRightsForStorage {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenNoRightsForStorage", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenResumeDownloading {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenResumeDownloading", resourceCulture);
            }
        }
        
        public static string ProductDocumentsScreenWaitingForDownload {
            get {
                return ResourceManager.GetString("ProductDocumentsScreenWaitingForDownload", resourceCulture);
            }
        }
        
        public static string ProductGuideScreenTitle {
            get {
                return ResourceManager.GetString("ProductGuideScreenTitle", resourceCulture);
            }
        }
        
        public static string ProductGuideSearchAProduct {
            get {
                return ResourceManager.GetString("ProductGuideSearchAProduct", resourceCulture);
            }
        }
        
        public static string ProductListFlowProducts {
            get {
                return ResourceManager.GetString("ProductListFlowProducts", resourceCulture);
            }
        }
        
        public static string ProductListBrarorenReadyProducts {
            get {
                return ResourceManager.GetString("ProductListBrarorenReadyProducts", resourceCulture);
            }
        }
        
        public static string ProductListZPlanProducts {
            get {
                return ResourceManager.GetString("ProductListZPlanProducts", resourceCulture);
            }
        }
        
        public static string ProductPropertiesScreenLabelAppliance {
            get {
                return ResourceManager.GetString("ProductPropertiesScreenLabelAppliance", resourceCulture);
            }
        }
        
        public static string ProductPropertiesScreenLabelCaliber {
            get {
                return ResourceManager.GetString("ProductPropertiesScreenLabelCaliber", resourceCulture);
            }
        }
        
        public static string ProductPropertiesScreenLabelLocation {
            get {
                return ResourceManager.GetString("ProductPropertiesScreenLabelLocation", resourceCulture);
            }
        }
        
        public static string ProductPropertiesScreenLabelMarking {
            get {
                return ResourceManager.GetString("ProductPropertiesScreenLabelMarking", resourceCulture);
            }
        }
        
        public static string ProductPropertiesScreenLabelProduct {
            get {
                return ResourceManager.GetString("ProductPropertiesScreenLabelProduct", resourceCulture);
            }
        }
        
        public static string ProductPropertiesScreenLabelProductSize {
            get {
                return ResourceManager.GetString("ProductPropertiesScreenLabelProductSize", resourceCulture);
            }
        }
        
        public static string ProductPropertiesScreenPreEquippedProductMessage {
            get {
                return ResourceManager.GetString("ProductPropertiesScreenPreEquippedProductMessage", resourceCulture);
            }
        }
        
        public static string ProductsAndDocumentations {
            get {
                return ResourceManager.GetString("ProductsAndDocumentations", resourceCulture);
            }
        }
        
        public static string ProductSizeScreenTitle {
            get {
                return ResourceManager.GetString("ProductSizeScreenTitle", resourceCulture);
            }
        }
        
        public static string ProductsScreenSearchText {
            get {
                return ResourceManager.GetString("ProductsScreenSearchText", resourceCulture);
            }
        }
        
        public static string ProductTechnicalFeaturesScreenDownloadInProgress {
            get {
                return ResourceManager.GetString("ProductTechnicalFeaturesScreenDownloadInProgress", resourceCulture);
            }
        }
        
        public static string ProjectConflictListLocalButtonText {
            get {
                return ResourceManager.GetString("ProjectConflictListLocalButtonText", resourceCulture);
            }
        }
        
        public static string ProjectConflictListLocalVersionMessage {
            get {
                return ResourceManager.GetString("ProjectConflictListLocalVersionMessage", resourceCulture);
            }
        }
        
        public static string ProjectConflictListModifiedByMessage {
            get {
                return ResourceManager.GetString("ProjectConflictListModifiedByMessage", resourceCulture);
            }
        }
        
        public static string ProjectConflictListNumberConflictsPlural {
            get {
                return ResourceManager.GetString("ProjectConflictListNumberConflictsPlural", resourceCulture);
            }
        }
        
        public static string ProjectConflictListNumberConflictsSingular {
            get {
                return ResourceManager.GetString("ProjectConflictListNumberConflictsSingular", resourceCulture);
            }
        }
        
        public static string ProjectConflictListOnlineButtonText {
            get {
                return ResourceManager.GetString("ProjectConflictListOnlineButtonText", resourceCulture);
            }
        }
        
        public static string ProjectConflictListOnlineVersionMessage {
            get {
                return ResourceManager.GetString("ProjectConflictListOnlineVersionMessage", resourceCulture);
            }
        }
        
        public static string ProjectConflictListSelectVersionMessage {
            get {
                return ResourceManager.GetString("ProjectConflictListSelectVersionMessage", resourceCulture);
            }
        }
        
        public static string ProjectConflictListTitle {
            get {
                return ResourceManager.GetString("ProjectConflictListTitle", resourceCulture);
            }
        }
        
        public static string ProjectContributorsScreenTitle {
            get {
                return ResourceManager.GetString("ProjectContributorsScreenTitle", resourceCulture);
            }
        }
        
        public static string ProjectDetailContributor {
            get {
                return ResourceManager.GetString("ProjectDetailContributor", resourceCulture);
            }
        }
        
        public static string ProjectDetailContributors {
            get {
                return ResourceManager.GetString("ProjectDetailContributors", resourceCulture);
            }
        }
        
        public static string ProjectDocumentPropertiesSelectDocumentType {
            get {
                return ResourceManager.GetString("ProjectDocumentPropertiesSelectDocumentType", resourceCulture);
            }
        }
        
        public static string ProjectDocumentsButtonGenerate {
            get {
                return ResourceManager.GetString("ProjectDocumentsButtonGenerate", resourceCulture);
            }
        }
        
        public static string ProjectDocumentsTypeCSV {
            get {
                return ResourceManager.GetString("ProjectDocumentsTypeCSV", resourceCulture);
            }
        }
        
        public static string ProjectError {
            get {
                return ResourceManager.GetString("ProjectError", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvDescription {
            get {
                return ResourceManager.GetString("ProjectExportCsvDescription", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvDistributionBoard {
            get {
                return ResourceManager.GetString("ProjectExportCsvDistributionBoard", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvLocalReference {
            get {
                return ResourceManager.GetString("ProjectExportCsvLocalReference", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvQuantity {
            get {
                return ResourceManager.GetString("ProjectExportCsvQuantity", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvReference {
            get {
                return ResourceManager.GetString("ProjectExportCsvReference", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvRoom {
            get {
                return ResourceManager.GetString("ProjectExportCsvRoom", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvTotalPrice {
            get {
                return ResourceManager.GetString("ProjectExportCsvTotalPrice", resourceCulture);
            }
        }
        
        public static string ProjectExportCsvUnitPrice {
            get {
                return ResourceManager.GetString("ProjectExportCsvUnitPrice", resourceCulture);
            }
        }
        
        public static string ProjectExportFileNameCSV {
            get {
                return ResourceManager.GetString("ProjectExportFileNameCSV", resourceCulture);
            }
        }
        
        public static string ProjectExportRemarks {
            get {
                return ResourceManager.GetString("ProjectExportRemarks", resourceCulture);
            }
        }
        
        public static string ProjectExportRemarksPhaseOut {
            get {
                return ResourceManager.GetString("ProjectExportRemarksPhaseOut", resourceCulture);
            }
        }
        
        public static string ProjectGeneratedDocumentsTitle {
            get {
                return ResourceManager.GetString("ProjectGeneratedDocumentsTitle", resourceCulture);
            }
        }
        
        public static string ProjectHomeNoPictures {
            get {
                return ResourceManager.GetString("ProjectHomeNoPictures", resourceCulture);
            }
        }
        
        public static string ProjectInfoDescription {
            get {
                return ResourceManager.GetString("ProjectInfoDescription", resourceCulture);
            }
        }
        
        public static string ProjectInfoScreenTitle {
            get {
                return ResourceManager.GetString("ProjectInfoScreenTitle", resourceCulture);
            }
        }
        
        public static string ProjectInfoTitle {
            get {
                return ResourceManager.GetString("ProjectInfoTitle", resourceCulture);
            }
        }
        
        public static string ProjectItemModified {
            get {
                return ResourceManager.GetString("ProjectItemModified", resourceCulture);
            }
        }
        
        public static string ProjectListConflictDeleted {
            get {
                return ResourceManager.GetString("ProjectListConflictDeleted", resourceCulture);
            }
        }
        
        public static string ProjectListMultipleProjects {
            get {
                return ResourceManager.GetString("ProjectListMultipleProjects", resourceCulture);
            }
        }
        
        public static string ProjectListScreenCannotDownloadProjectMessage {
            get {
                return ResourceManager.GetString("ProjectListScreenCannotDownloadProjectMessage", resourceCulture);
            }
        }
        
        public static string ProjectListScreenCannotDownloadProjectTitle {
            get {
                return ResourceManager.GetString("ProjectListScreenCannotDownloadProjectTitle", resourceCulture);
            }
        }
        
        public static string ProjectListScreenMessageDeleteCloudProject {
            get {
                return ResourceManager.GetString("ProjectListScreenMessageDeleteCloudProject", resourceCulture);
            }
        }
        
        public static string ProjectListScreenMessageDeleteProject {
            get {
                return ResourceManager.GetString("ProjectListScreenMessageDeleteProject", resourceCulture);
            }
        }
        
        public static string ProjectListScreenShowInfoClientInfo {
            get {
                return ResourceManager.GetString("ProjectListScreenShowInfoClientInfo", resourceCulture);
            }
        }
        
        public static string ProjectListScreenShowInfoCreation {
            get {
                return ResourceManager.GetString("ProjectListScreenShowInfoCreation", resourceCulture);
            }
        }
        
        public static string ProjectListScreenShowInfoLastModification {
            get {
                return ResourceManager.GetString("ProjectListScreenShowInfoLastModification", resourceCulture);
            }
        }
        
        public static string ProjectListScreenToBeDownloaded {
            get {
                return ResourceManager.GetString("ProjectListScreenToBeDownloaded", resourceCulture);
            }
        }
        
        public static string ProjectNameIsMandatory {
            get {
                return ResourceManager.GetString("ProjectNameIsMandatory", resourceCulture);
            }
        }
        
        public static string ProjectNeedToSync {
            get {
                return ResourceManager.GetString("ProjectNeedToSync", resourceCulture);
            }
        }
        
        public static string ProjectPicturesCopyProject {
            get {
                return ResourceManager.GetString("ProjectPicturesCopyProject", resourceCulture);
            }
        }
        
        public static string ProjectPicturesDeleteMultiplePicturesText {
            get {
                return ResourceManager.GetString("ProjectPicturesDeleteMultiplePicturesText", resourceCulture);
            }
        }
        
        public static string ProjectPicturesDeletePictureText {
            get {
                return ResourceManager.GetString("ProjectPicturesDeletePictureText", resourceCulture);
            }
        }
        
        public static string ProjectPicturesHeader {
            get {
                return ResourceManager.GetString("ProjectPicturesHeader", resourceCulture);
            }
        }
        
        public static string ProjectPicturesLoadDevice {
            get {
                return ResourceManager.GetString("ProjectPicturesLoadDevice", resourceCulture);
            }
        }
        
        public static string ProjectPicturesPopUpLoadDeviceSettingsText {
            get {
                return ResourceManager.GetString("ProjectPicturesPopUpLoadDeviceSettingsText", resourceCulture);
            }
        }
        
        public static string ProjectPicturesPopUpLoadDeviceSettingsTitle {
            get {
                return ResourceManager.GetString("ProjectPicturesPopUpLoadDeviceSettingsTitle", resourceCulture);
            }
        }
        
        public static string ProjectPicturesPopUpSettingsText {
            get {
                return ResourceManager.GetString("ProjectPicturesPopUpSettingsText", resourceCulture);
            }
        }
        
        public static string ProjectPicturesPopUpSettingsTitle {
            get {
                return ResourceManager.GetString("ProjectPicturesPopUpSettingsTitle", resourceCulture);
            }
        }
        
        public static string ProjectPicturesSortingByRoom {
            get {
                return ResourceManager.GetString("ProjectPicturesSortingByRoom", resourceCulture);
            }
        }
        
        public static string ProjectPicturesSortingByRoomOther {
            get {
                return ResourceManager.GetString("ProjectPicturesSortingByRoomOther", resourceCulture);
            }
        }
        
        public static string ProjectPicturesSortingOldest {
            get {
                return ResourceManager.GetString("ProjectPicturesSortingOldest", resourceCulture);
            }
        }
        
        public static string ProjectPicturesSortingRecent {
            get {
                return ResourceManager.GetString("ProjectPicturesSortingRecent", resourceCulture);
            }
        }
        
        public static string ProjectPicturesTakePhoto {
            get {
                return ResourceManager.GetString("ProjectPicturesTakePhoto", resourceCulture);
            }
        }
        
        public static string ProjectProductListAllProducts {
            get {
                return ResourceManager.GetString("ProjectProductListAllProducts", resourceCulture);
            }
        }
        
        public static string ProjectProductListAllProductsBoardEmpty {
            get {
                return ResourceManager.GetString("ProjectProductListAllProductsBoardEmpty", resourceCulture);
            }
        }
        
        public static string ProjectProductListAllProductsEmpty {
            get {
                return ResourceManager.GetString("ProjectProductListAllProductsEmpty", resourceCulture);
            }
        }
        
        public static string ProjectProductListAllProductsEmptyNoInventory {
            get {
                return ResourceManager.GetString("ProjectProductListAllProductsEmptyNoInventory", resourceCulture);
            }
        }
        
        public static string ProjectProductListBoard {
            get {
                return ResourceManager.GetString("ProjectProductListBoard", resourceCulture);
            }
        }
        
        public static string ProjectProductListCreateBoard {
            get {
                return ResourceManager.GetString("ProjectProductListCreateBoard", resourceCulture);
            }
        }
        
        public static string ProjectProductListDownloadCatalog {
            get {
                return ResourceManager.GetString("ProjectProductListDownloadCatalog", resourceCulture);
            }
        }
        
        public static string ProjectProductListManuallyAdded {
            get {
                return ResourceManager.GetString("ProjectProductListManuallyAdded", resourceCulture);
            }
        }
        
        public static string ProjectProductListNoProducts {
            get {
                return ResourceManager.GetString("ProjectProductListNoProducts", resourceCulture);
            }
        }
        
        public static string ProjectProductListPublicPrice {
            get {
                return ResourceManager.GetString("ProjectProductListPublicPrice", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenAddProduct {
            get {
                return ResourceManager.GetString("ProjectProductListScreenAddProduct", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenAddProducts {
            get {
                return ResourceManager.GetString("ProjectProductListScreenAddProducts", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenBoard {
            get {
                return ResourceManager.GetString("ProjectProductListScreenBoard", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenBoardEmpty {
            get {
                return ResourceManager.GetString("ProjectProductListScreenBoardEmpty", resourceCulture);
            }
        }
    }
}
