namespace Message.Portable.Resources {
    public partial class AppResources {
        
        public static string LocationModificationScreenLabelHint {
            get {
                return ResourceManager.GetString("LocationModificationScreenLabelHint", resourceCulture);
            }
        }
        
        public static string LocationModificationScreenQuickAdd {
            get {
                return ResourceManager.GetString("LocationModificationScreenQuickAdd", resourceCulture);
            }
        }
        
        public static string LoginCarouselFirstScreenMessage {
            get {
                return ResourceManager.GetString("LoginCarouselFirstScreenMessage", resourceCulture);
            }
        }
        
        public static string LoginCarouselFirstScreenTitle {
            get {
                return ResourceManager.GetString("LoginCarouselFirstScreenTitle", resourceCulture);
            }
        }
        
        public static string LoginCarouselSecondScreenMessage {
            get {
                return ResourceManager.GetString("LoginCarouselSecondScreenMessage", resourceCulture);
            }
        }
        
        public static string LoginCarouselSecondScreenTitle {
            get {
                return ResourceManager.GetString("LoginCarouselSecondScreenTitle", resourceCulture);
            }
        }
        
        public static string LoginCarouselThirdScreenMessage {
            get {
                return ResourceManager.GetString("LoginCarouselThirdScreenMessage", resourceCulture);
            }
        }
        
        public static string LoginCarouselThirdScreenTitle {
            get {
                return ResourceManager.GetString("LoginCarouselThirdScreenTitle", resourceCulture);
            }
        }
        
        public static string LoginScreenErrorMessage {
            get {
                return ResourceManager.GetString("LoginScreenErrorMessage", resourceCulture);
            }
        }
        
        public static string LoginServerErrorText {
            get {
                return ResourceManager.GetString("LoginServerErrorText", resourceCulture);
            }
        }
        
        public static string LoginServerErrorTitle {
            get {
                return ResourceManager.GetString("LoginServerErrorTitle", resourceCulture);
            }
        }
        
        public static string MarketingTipSubTitleWait {
            get {
                return ResourceManager.GetString("MarketingTipSubTitleWait", resourceCulture);
            }
        }
        
        public static string MarketingTipTitleGenerating {
            get {
                return ResourceManager.GetString("MarketingTipTitleGenerating", resourceCulture);
            }
        }
        
        public static string MarkingOptionsErrorMessageMarkingNumber {
            get {
                return ResourceManager.GetString("MarkingOptionsErrorMessageMarkingNumber", resourceCulture);
            }
        }
        
        public static string MarkingOptionsErrorMessageMarkingSort {
            get {
                return ResourceManager.GetString("MarkingOptionsErrorMessageMarkingSort", resourceCulture);
            }
        }
        
        public static string MarkingOptionsScreenMarkingLabel {
            get {
                return ResourceManager.GetString("MarkingOptionsScreenMarkingLabel", resourceCulture);
            }
        }
        
        public static string MarkingOptionsScreenNumberLabel {
            get {
                return ResourceManager.GetString("MarkingOptionsScreenNumberLabel", resourceCulture);
            }
        }
        
        public static string MarkingOptionsScreenPopupTitle {
            get {
                return ResourceManager.GetString("MarkingOptionsScreenPopupTitle", resourceCulture);
            }
        }
        
        public static string MarkingScreenMarkingAlreadyUsed {
            get {
                return ResourceManager.GetString("MarkingScreenMarkingAlreadyUsed", resourceCulture);
            }
        }
        
        public static string MechanismOptionModificationScreenTitle {
            get {
                return ResourceManager.GetString("MechanismOptionModificationScreenTitle", resourceCulture);
            }
        }
        
        public static string MechanismOptionsAlertUnavailablePlateMessage {
            get {
                return ResourceManager.GetString("MechanismOptionsAlertUnavailablePlateMessage", resourceCulture);
            }
        }
        
        public static string MechanismOptionsAlertUnavailablePlateTitle {
            get {
                return ResourceManager.GetString("MechanismOptionsAlertUnavailablePlateTitle", resourceCulture);
            }
        }
        
        public static string MechanismOptionsAlertUncompatibilityGangColorMessage {
            get {
                return ResourceManager.GetString("MechanismOptionsAlertUncompatibilityGangColorMessage", resourceCulture);
            }
        }
        
        public static string MechanismOptionsAlertUncompatibilityGangColorTitle {
            get {
                return ResourceManager.GetString("MechanismOptionsAlertUncompatibilityGangColorTitle", resourceCulture);
            }
        }
        
        public static string MechanismOptionsScreenObsoleteMessage {
            get {
                return ResourceManager.GetString("MechanismOptionsScreenObsoleteMessage", resourceCulture);
            }
        }
        
        public static string MechanismOptionsScreenObsoleteProduct {
            get {
                return ResourceManager.GetString("MechanismOptionsScreenObsoleteProduct", resourceCulture);
            }
        }
        
        public static string MegaByte {
            get {
                return ResourceManager.GetString("MegaByte", resourceCulture);
            }
        }
        
        public static string MeterboardConfigurationError {
            get {
                return ResourceManager.GetString("MeterboardConfigurationError", resourceCulture);
            }
        }
        
        public static string MeterboardConfiguratorCloseMessage {
            get {
                return ResourceManager.GetString("MeterboardConfiguratorCloseMessage", resourceCulture);
            }
        }
        
        public static string MeterboardConfiguratorCloseTitle {
            get {
                return ResourceManager.GetString("MeterboardConfiguratorCloseTitle", resourceCulture);
            }
        }
        
        public static string MeterboardConfiguratorTitle {
            get {
                return ResourceManager.GetString("MeterboardConfiguratorTitle", resourceCulture);
            }
        }
        
        public static string MeterboardCreateSceenProjectCodeErrorMessage {
            get {
                return ResourceManager.GetString("MeterboardCreateSceenProjectCodeErrorMessage", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenConfigureMeterboard {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenConfigureMeterboard", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenIHaveCode {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenIHaveCode", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenMeterboard {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenMeterboard", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenOpenExisting {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenOpenExisting", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenOpenMyProjects {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenOpenMyProjects", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenOpenZplan {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenOpenZplan", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenScanQRCode {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenScanQRCode", resourceCulture);
            }
        }
        
        public static string MeterboardCreateScreenYouWillBeRedirected {
            get {
                return ResourceManager.GetString("MeterboardCreateScreenYouWillBeRedirected", resourceCulture);
            }
        }
        
        public static string MeterboardCreationModeScreenAutomatic {
            get {
                return ResourceManager.GetString("MeterboardCreationModeScreenAutomatic", resourceCulture);
            }
        }
        
        public static string MeterboardCreationModeScreenAutomaticComputing {
            get {
                return ResourceManager.GetString("MeterboardCreationModeScreenAutomaticComputing", resourceCulture);
            }
        }
        
        public static string MeterboardCreationModeScreenAutomaticComputingDescription {
            get {
                return ResourceManager.GetString("MeterboardCreationModeScreenAutomaticComputingDescription", resourceCulture);
            }
        }
        
        public static string MeterboardCreationModeScreenAutomaticDescription {
            get {
                return ResourceManager.GetString("MeterboardCreationModeScreenAutomaticDescription", resourceCulture);
            }
        }
        
        public static string MeterboardCreationModeScreenDescription {
            get {
                return ResourceManager.GetString("MeterboardCreationModeScreenDescription", resourceCulture);
            }
        }
        
        public static string MeterboardCreationModeScreenManual {
            get {
                return ResourceManager.GetString("MeterboardCreationModeScreenManual", resourceCulture);
            }
        }
        
        public static string MeterboardCreationModeScreenManualDescription {
            get {
                return ResourceManager.GetString("MeterboardCreationModeScreenManualDescription", resourceCulture);
            }
        }
        
        public static string MeterboardCreationPendingMessage {
            get {
                return ResourceManager.GetString("MeterboardCreationPendingMessage", resourceCulture);
            }
        }
        
        public static string MeterboardCreationPendingTitle {
            get {
                return ResourceManager.GetString("MeterboardCreationPendingTitle", resourceCulture);
            }
        }
        
        public static string MeterboardNoProjectScreenBullets {
            get {
                return ResourceManager.GetString("MeterboardNoProjectScreenBullets", resourceCulture);
            }
        }
        
        public static string MeterboardNoProjectScreenBulletsTitle {
            get {
                return ResourceManager.GetString("MeterboardNoProjectScreenBulletsTitle", resourceCulture);
            }
        }
        
        public static string MeterboardNoProjectScreenNoProjects {
            get {
                return ResourceManager.GetString("MeterboardNoProjectScreenNoProjects", resourceCulture);
            }
        }
        
        public static string MeterboardNoProjectScreenStartNewProject {
            get {
                return ResourceManager.GetString("MeterboardNoProjectScreenStartNewProject", resourceCulture);
            }
        }
        
        public static string MeterboardOpenProjectErrorNoConnection {
            get {
                return ResourceManager.GetString("MeterboardOpenProjectErrorNoConnection", resourceCulture);
            }
        }
        
        public static string MeterboardOpenProjectErrorProjectNotCompatible {
            get {
                return ResourceManager.GetString("MeterboardOpenProjectErrorProjectNotCompatible", resourceCulture);
            }
        }
        
        public static string MeterboardOpenProjectErrorProjectNotFound {
            get {
                return ResourceManager.GetString("MeterboardOpenProjectErrorProjectNotFound", resourceCulture);
            }
        }
        
        public static string MeterboardOpenProjectErrorProjectNotSupported {
            get {
                return ResourceManager.GetString("MeterboardOpenProjectErrorProjectNotSupported", resourceCulture);
            }
        }
        
        public static string MeterboardOpenProjectErrorSelectAnotherProject {
            get {
                return ResourceManager.GetString("MeterboardOpenProjectErrorSelectAnotherProject", resourceCulture);
            }
        }
        
        public static string MeterboardOpenProjectErrorTitle {
            get {
                return ResourceManager.GetString("MeterboardOpenProjectErrorTitle", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryModify {
            get {
                return ResourceManager.GetString("MeterboardSummaryModify", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenCompleteMeterboard {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenCompleteMeterboard", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenFields {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenFields", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenFlow {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenFlow", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenHeight {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenHeight", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenKWh {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenKWh", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenMeters {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenMeters", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenMetersWithFlow {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenMetersWithFlow", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenModifyMeterboard {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenModifyMeterboard", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenModularProducts {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenModularProducts", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenModularRails {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenModularRails", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenRecreateMeterboardMessage {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenRecreateMeterboardMessage", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenRecreateMeterboardTitle {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenRecreateMeterboardTitle", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenResizeMeterboard {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenResizeMeterboard", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenSelectiveMainCircuitBreaker {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenSelectiveMainCircuitBreaker", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenStorageKit {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenStorageKit", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenSurgeProtectionDevice {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenSurgeProtectionDevice", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenTitle {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenTitle", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenUnsupportedModularProtectionDevices {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenUnsupportedModularProtectionDevices", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenWithEVCS {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenWithEVCS", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenWithGridDisconnector {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenWithGridDisconnector", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenWithoutGridDisconnector {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenWithoutGridDisconnector", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenWithoutStorage {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenWithoutStorage", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenWittySolarEVCS {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenWittySolarEVCS", resourceCulture);
            }
        }
        
        public static string MeterboardSummaryScreenYourMeterboard {
            get {
                return ResourceManager.GetString("MeterboardSummaryScreenYourMeterboard", resourceCulture);
            }
        }
        
        public static string MeterProductsScreenIsNotAboveDistributionField {
            get {
                return ResourceManager.GetString("MeterProductsScreenIsNotAboveDistributionField", resourceCulture);
            }
        }
        
        public static string MetersScreenIsAboveDistributionField {
            get {
                return ResourceManager.GetString("MetersScreenIsAboveDistributionField", resourceCulture);
            }
        }
        
        public static string MetersScreenMeter {
            get {
                return ResourceManager.GetString("MetersScreenMeter", resourceCulture);
            }
        }
        
        public static string MetersScreenMeterboard {
            get {
                return ResourceManager.GetString("MetersScreenMeterboard", resourceCulture);
            }
        }
        
        public static string MetersScreenMeterFields {
            get {
                return ResourceManager.GetString("MetersScreenMeterFields", resourceCulture);
            }
        }
        
        public static string MetersScreenMoveSuccessfully {
            get {
                return ResourceManager.GetString("MetersScreenMoveSuccessfully", resourceCulture);
            }
        }
        
        public static string MetersScreenMoveTo {
            get {
                return ResourceManager.GetString("MetersScreenMoveTo", resourceCulture);
            }
        }
        
        public static string MetersScreenMoveToAboveDistributionMax {
            get {
                return ResourceManager.GetString("MetersScreenMoveToAboveDistributionMax", resourceCulture);
            }
        }
        
        public static string MetersScreenMoveToCancel {
            get {
                return ResourceManager.GetString("MetersScreenMoveToCancel", resourceCulture);
            }
        }
        
        public static string MetersScreenMoveToMax {
            get {
                return ResourceManager.GetString("MetersScreenMoveToMax", resourceCulture);
            }
        }
        
        public static string MountingTypeFlush {
            get {
                return ResourceManager.GetString("MountingTypeFlush", resourceCulture);
            }
        }
        
        public static string MountingTypeSurface {
            get {
                return ResourceManager.GetString("MountingTypeSurface", resourceCulture);
            }
        }
        
        public static string MoveProductsScreenCanNotMove {
            get {
                return ResourceManager.GetString("MoveProductsScreenCanNotMove", resourceCulture);
            }
        }
        
        public static string MoveProductsScreenCanNotMoveConfigurableConsumerUnit {
            get {
                return ResourceManager.GetString("MoveProductsScreenCanNotMoveConfigurableConsumerUnit", resourceCulture);
            }
        }
        
        public static string MoveProductsScreenCanNotMoveToAnotherField {
            get {
                return ResourceManager.GetString("MoveProductsScreenCanNotMoveToAnotherField", resourceCulture);
            }
        }
        
        public static string MoveProductsScreenMoveLeft {
            get {
                return ResourceManager.GetString("MoveProductsScreenMoveLeft", resourceCulture);
            }
        }
        
        public static string MoveProductsScreenMoveRight {
            get {
                return ResourceManager.GetString("MoveProductsScreenMoveRight", resourceCulture);
            }
        }
        
        public static string MoveProductsScreenMoveToAnotherRail {
            get {
                return ResourceManager.GetString("MoveProductsScreenMoveToAnotherRail", resourceCulture);
            }
        }
        
        public static string MoveProductsScreenTitle {
            get {
                return ResourceManager.GetString("MoveProductsScreenTitle", resourceCulture);
            }
        }
        
        public static string MoveTo {
            get {
                return ResourceManager.GetString("MoveTo", resourceCulture);
            }
        }
        
        public static string MultiOutgoingAppliances {
            get {
                return ResourceManager.GetString("MultiOutgoingAppliances", resourceCulture);
            }
        }
        
        public static string MultiOutgoingApplianceScrenAppliance {
            get {
                return ResourceManager.GetString("MultiOutgoingApplianceScrenAppliance", resourceCulture);
            }
        }
        
        public static string MultiOutgoingLocations {
            get {
                return ResourceManager.GetString("MultiOutgoingLocations", resourceCulture);
            }
        }
        
        public static string MultiOutgoingLocationsScreenTitle {
            get {
                return ResourceManager.GetString("MultiOutgoingLocationsScreenTitle", resourceCulture);
            }
        }
        
        public static string MultiOutgoingLocationsScrenLocation {
            get {
                return ResourceManager.GetString("MultiOutgoingLocationsScrenLocation", resourceCulture);
            }
        }
        
        public static string MultiUserAddContributor {
            get {
                return ResourceManager.GetString("MultiUserAddContributor", resourceCulture);
            }
        }
        
        public static string MultiUserAddContributorDialogMessage {
            get {
                return ResourceManager.GetString("MultiUserAddContributorDialogMessage", resourceCulture);
            }
        }
        
        public static string MultiUserAddContributorDialogTitle {
            get {
                return ResourceManager.GetString("MultiUserAddContributorDialogTitle", resourceCulture);
            }
        }
        
        public static string MultiUserAddContributorsDialogMessage {
            get {
                return ResourceManager.GetString("MultiUserAddContributorsDialogMessage", resourceCulture);
            }
        }
        
        public static string MultiUserAddContributorsDialogTitle {
            get {
                return ResourceManager.GetString("MultiUserAddContributorsDialogTitle", resourceCulture);
            }
        }
        
        public static string MultiUserAddNewContributorEmail {
            get {
                return ResourceManager.GetString("MultiUserAddNewContributorEmail", resourceCulture);
            }
        }
        
        public static string MultiUserAddNewContributorEmailExists {
            get {
                return ResourceManager.GetString("MultiUserAddNewContributorEmailExists", resourceCulture);
            }
        }
        
        public static string MultiUserAddNewContributorEmailPlaceholder {
            get {
                return ResourceManager.GetString("MultiUserAddNewContributorEmailPlaceholder", resourceCulture);
            }
        }
        
        public static string MultiUserAddNewContributorInvalidEmail {
            get {
                return ResourceManager.GetString("MultiUserAddNewContributorInvalidEmail", resourceCulture);
            }
        }
        
        public static string MultiUserAddNewContributorName {
            get {
                return ResourceManager.GetString("MultiUserAddNewContributorName", resourceCulture);
            }
        }
        
        public static string MultiUserAddNewContributorNamePlaceholder {
            get {
                return ResourceManager.GetString("MultiUserAddNewContributorNamePlaceholder", resourceCulture);
            }
        }
        
        public static string MultiUserAddNewContributorTitle {
            get {
                return ResourceManager.GetString("MultiUserAddNewContributorTitle", resourceCulture);
            }
        }
        
        public static string MultiUserContributorNameError {
            get {
                return ResourceManager.GetString("MultiUserContributorNameError", resourceCulture);
            }
        }
        
        public static string MultiUserContributorNameIsMandatory {
            get {
                return ResourceManager.GetString("MultiUserContributorNameIsMandatory", resourceCulture);
            }
        }
        
        public static string MultiUserContributorsAddDialogOptionAllProjects {
            get {
                return ResourceManager.GetString("MultiUserContributorsAddDialogOptionAllProjects", resourceCulture);
            }
        }
        
        public static string MultiUserContributorsAddDialogOptionSingleProject {
            get {
                return ResourceManager.GetString("MultiUserContributorsAddDialogOptionSingleProject", resourceCulture);
            }
        }
        
        public static string MultiUserContributorsRemovalDialogMessage {
            get {
                return ResourceManager.GetString("MultiUserContributorsRemovalDialogMessage", resourceCulture);
            }
        }
        
        public static string MultiUserContributorsRemovalDialogOptionAllProjects {
            get {
                return ResourceManager.GetString("MultiUserContributorsRemovalDialogOptionAllProjects", resourceCulture);
            }
        }
        
        public static string MultiUserContributorsRemovalDialogOptionSingleProject {
            get {
                return ResourceManager.GetString("MultiUserContributorsRemovalDialogOptionSingleProject", resourceCulture);
            }
        }
        
        public static string MultiUserContributorsRemovalDialogTitle {
            get {
                return ResourceManager.GetString("MultiUserContributorsRemovalDialogTitle", resourceCulture);
            }
        }
        
        public static string MultiUserContributorsTitle {
            get {
                return ResourceManager.GetString("MultiUserContributorsTitle", resourceCulture);
            }
        }
        
        public static string MultiUserNoContributorsDetails {
            get {
                return ResourceManager.GetString("MultiUserNoContributorsDetails", resourceCulture);
            }
        }
        
        public static string MultiUserOnlyOwnerAddContributorMessage {
            get {
                return ResourceManager.GetString("MultiUserOnlyOwnerAddContributorMessage", resourceCulture);
            }
        }
        
        public static string MultiUserProjectLostInTheMeantime {
            get {
                return ResourceManager.GetString("MultiUserProjectLostInTheMeantime", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsAddContributor {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsAddContributor", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsLogin {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsLogin", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsNoInternetMessage {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsNoInternetMessage", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsNoInternetTitle {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsNoInternetTitle", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsNotSyncMessage {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsNotSyncMessage", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsNotSyncTitle {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsNotSyncTitle", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsSynchronise {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsSynchronise", resourceCulture);
            }
        }
        
        public static string MultiUserProjectToolsTitle {
            get {
                return ResourceManager.GetString("MultiUserProjectToolsTitle", resourceCulture);
            }
        }
        
        public static string MultiUserSomeProjectAccessLost {
            get {
                return ResourceManager.GetString("MultiUserSomeProjectAccessLost", resourceCulture);
            }
        }
        
        public static string MultiuserTransferOwnershipDialogMessage {
            get {
                return ResourceManager.GetString("MultiuserTransferOwnershipDialogMessage", resourceCulture);
            }
        }
        
        public static string MultiUserTransferOwnershipDialogTitle {
            get {
                return ResourceManager.GetString("MultiUserTransferOwnershipDialogTitle", resourceCulture);
            }
        }
        
        public static string MultiUserWebApiPostTransferOwnershipError {
            get {
                return ResourceManager.GetString("MultiUserWebApiPostTransferOwnershipError", resourceCulture);
            }
        }
        
        public static string MyAccountLogoutPopUpOkText {
            get {
                return ResourceManager.GetString("MyAccountLogoutPopUpOkText", resourceCulture);
            }
        }
        
        public static string MyAccountLogoutPopUpText {
            get {
                return ResourceManager.GetString("MyAccountLogoutPopUpText", resourceCulture);
            }
        }
        
        public static string MyAccountLogoutPopUpTitle {
            get {
                return ResourceManager.GetString("MyAccountLogoutPopUpTitle", resourceCulture);
            }
        }
        
        public static string MyAccountScreenDownloads {
            get {
                return ResourceManager.GetString("MyAccountScreenDownloads", resourceCulture);
            }
        }
        
        public static string MyAccountScreenHello {
            get {
                return ResourceManager.GetString("MyAccountScreenHello", resourceCulture);
            }
        }
        
        public static string MyAccountScreenLogin {
            get {
                return ResourceManager.GetString("MyAccountScreenLogin", resourceCulture);
            }
        }
        
        public static string MyAccountScreenLogout {
            get {
                return ResourceManager.GetString("MyAccountScreenLogout", resourceCulture);
            }
        }
        
        public static string MyAccountScreenNotifications {
            get {
                return ResourceManager.GetString("MyAccountScreenNotifications", resourceCulture);
            }
        }
        
        public static string MyAccountScreenPromoteLogin {
            get {
                return ResourceManager.GetString("MyAccountScreenPromoteLogin", resourceCulture);
            }
        }
        
        public static string MyAccountScreenSettings {
            get {
                return ResourceManager.GetString("MyAccountScreenSettings", resourceCulture);
            }
        }
        
        public static string MyInformationScreenAddMyLogo {
            get {
                return ResourceManager.GetString("MyInformationScreenAddMyLogo", resourceCulture);
            }
        }
        
        public static string MyInformationScreenCity {
            get {
                return ResourceManager.GetString("MyInformationScreenCity", resourceCulture);
            }
        }
        
        public static string MyInformationScreenCityPlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenCityPlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenDelete {
            get {
                return ResourceManager.GetString("MyInformationScreenDelete", resourceCulture);
            }
        }
        
        public static string MyInformationScreenDeleteLogoMessage {
            get {
                return ResourceManager.GetString("MyInformationScreenDeleteLogoMessage", resourceCulture);
            }
        }
        
        public static string MyInformationScreenEmail {
            get {
                return ResourceManager.GetString("MyInformationScreenEmail", resourceCulture);
            }
        }
        
        public static string MyInformationScreenEmailPlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenEmailPlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenMobilePhone {
            get {
                return ResourceManager.GetString("MyInformationScreenMobilePhone", resourceCulture);
            }
        }
        
        public static string MyInformationScreenMobilePhonePlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenMobilePhonePlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenModify {
            get {
                return ResourceManager.GetString("MyInformationScreenModify", resourceCulture);
            }
        }
        
        public static string MyInformationScreenMyLogo {
            get {
                return ResourceManager.GetString("MyInformationScreenMyLogo", resourceCulture);
            }
        }
        
        public static string MyInformationScreenName {
            get {
                return ResourceManager.GetString("MyInformationScreenName", resourceCulture);
            }
        }
        
        public static string MyInformationScreenNamePlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenNamePlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenPhone {
            get {
                return ResourceManager.GetString("MyInformationScreenPhone", resourceCulture);
            }
        }
        
        public static string MyInformationScreenPhonePlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenPhonePlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenSave {
            get {
                return ResourceManager.GetString("MyInformationScreenSave", resourceCulture);
            }
        }
        
        public static string MyInformationScreenStreetAdress {
            get {
                return ResourceManager.GetString("MyInformationScreenStreetAdress", resourceCulture);
            }
        }
        
        public static string MyInformationScreenStreetAdressPlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenStreetAdressPlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenStreetAdressSecondPart {
            get {
                return ResourceManager.GetString("MyInformationScreenStreetAdressSecondPart", resourceCulture);
            }
        }
        
        public static string MyInformationScreenStreetAdressSecondPartPlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenStreetAdressSecondPartPlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenWebsite {
            get {
                return ResourceManager.GetString("MyInformationScreenWebsite", resourceCulture);
            }
        }
        
        public static string MyInformationScreenWebsitePlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenWebsitePlaceholder", resourceCulture);
            }
        }
        
        public static string MyInformationScreenZipcode {
            get {
                return ResourceManager.GetString("MyInformationScreenZipcode", resourceCulture);
            }
        }
        
        public static string MyInformationScreenZipcodePlaceholder {
            get {
                return ResourceManager.GetString("MyInformationScreenZipcodePlaceholder", resourceCulture);
            }
        }
        
        public static string NotificationDescriptionDisabled {
            get {
                return ResourceManager.GetString("NotificationDescriptionDisabled", resourceCulture);
            }
        }
        
        public static string NotificationDescriptionEnabled {
            get {
                return ResourceManager.GetString("NotificationDescriptionEnabled", resourceCulture);
            }
        }
        
        public static string NotificationsPopUpDisabledText {
            get {
                return ResourceManager.GetString("NotificationsPopUpDisabledText", resourceCulture);
            }
        }
        
        public static string NotificationsPopUpEnabledText {
            get {
                return ResourceManager.GetString("NotificationsPopUpEnabledText", resourceCulture);
            }
        }
        
        public static string NotificationsPopUpOkText {
            get {
                return ResourceManager.GetString("NotificationsPopUpOkText", resourceCulture);
            }
        }
        
        public static string NotificationsPopUpTitle {
            get {
                return ResourceManager.GetString("NotificationsPopUpTitle", resourceCulture);
            }
        }
    }
}
