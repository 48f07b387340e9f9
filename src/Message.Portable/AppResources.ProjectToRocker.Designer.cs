namespace Message.Portable.Resources {
    public partial class AppResources {
        
        public static string ProjectProductListScreenBoardGenerated {
            get {
                return ResourceManager.GetString("ProjectProductListScreenBoardGenerated", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenCreateDistributionBoard {
            get {
                return ResourceManager.GetString("ProjectProductListScreenCreateDistributionBoard", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenDistributionEmpty {
            get {
                return ResourceManager.GetString("ProjectProductListScreenDistributionEmpty", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenGeneratedFromBoardTool {
            get {
                return ResourceManager.GetString("ProjectProductListScreenGeneratedFromBoardTool", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenGeneratedFromDistributionBoardTool {
            get {
                return ResourceManager.GetString("ProjectProductListScreenGeneratedFromDistributionBoardTool", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenGeneratedFromInventoryTool {
            get {
                return ResourceManager.GetString("ProjectProductListScreenGeneratedFromInventoryTool", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenInventoryEmpty {
            get {
                return ResourceManager.GetString("ProjectProductListScreenInventoryEmpty", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenMakeDistributionBoard {
            get {
                return ResourceManager.GetString("ProjectProductListScreenMakeDistributionBoard", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenManuallyAddedEmpty {
            get {
                return ResourceManager.GetString("ProjectProductListScreenManuallyAddedEmpty", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenNotDefined {
            get {
                return ResourceManager.GetString("ProjectProductListScreenNotDefined", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenProductList {
            get {
                return ResourceManager.GetString("ProjectProductListScreenProductList", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenStartInventory {
            get {
                return ResourceManager.GetString("ProjectProductListScreenStartInventory", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenTotal {
            get {
                return ResourceManager.GetString("ProjectProductListScreenTotal", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenUnit {
            get {
                return ResourceManager.GetString("ProjectProductListScreenUnit", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenUnitPrice {
            get {
                return ResourceManager.GetString("ProjectProductListScreenUnitPrice", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenUnits {
            get {
                return ResourceManager.GetString("ProjectProductListScreenUnits", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenWiringAccessories {
            get {
                return ResourceManager.GetString("ProjectProductListScreenWiringAccessories", resourceCulture);
            }
        }
        
        public static string ProjectProductListScreenWiringAccessoriesGenerated {
            get {
                return ResourceManager.GetString("ProjectProductListScreenWiringAccessoriesGenerated", resourceCulture);
            }
        }
        
        public static string ProjectProductRemoveProductMessage {
            get {
                return ResourceManager.GetString("ProjectProductRemoveProductMessage", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesAutomaticCalculation {
            get {
                return ResourceManager.GetString("ProjectPropertiesAutomaticCalculation", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesBoardCompliantText {
            get {
                return ResourceManager.GetString("ProjectPropertiesBoardCompliantText", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesBoardNotCompliantLabel {
            get {
                return ResourceManager.GetString("ProjectPropertiesBoardNotCompliantLabel", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesBoardRecommandedLabel {
            get {
                return ResourceManager.GetString("ProjectPropertiesBoardRecommandedLabel", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesComplementEnclosure {
            get {
                return ResourceManager.GetString("ProjectPropertiesComplementEnclosure", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesComplementNone {
            get {
                return ResourceManager.GetString("ProjectPropertiesComplementNone", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesComplementsScreenTitle {
            get {
                return ResourceManager.GetString("ProjectPropertiesComplementsScreenTitle", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesComplementTrunking {
            get {
                return ResourceManager.GetString("ProjectPropertiesComplementTrunking", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocument2DWithoutPlastron {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocument2DWithoutPlastron", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocument2DWithPlastron {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocument2DWithPlastron", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocument3DWithoutPlastron {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocument3DWithoutPlastron", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocument3DWithPlastron {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocument3DWithPlastron", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentBillOfMaterials {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentBillOfMaterials", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentBillOfMaterialsInCsv {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentBillOfMaterialsInCsv", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentBillOfMaterialsWithPrices {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentBillOfMaterialsWithPrices", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentBillOfMaterialsWithPricesInCsv {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentBillOfMaterialsWithPricesInCsv", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentBoards {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentBoards", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentButtonGenerate {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentButtonGenerate", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentByRoom {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentByRoom", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentCompleteWiringApplianceList {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentCompleteWiringApplianceList", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentDiagram {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentDiagram", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentDistributionBoard {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentDistributionBoard", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentEnclosureStrips {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentEnclosureStrips", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentHorizontalLines {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentHorizontalLines", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentInventory {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentInventory", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentLabel {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentLabel", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentLayout {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentLayout", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentMarkingSheet {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentMarkingSheet", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentModularStrips {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentModularStrips", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentOpenError {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentOpenError", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentOverviewPdf {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentOverviewPdf", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentOverviewPdfWithReference {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentOverviewPdfWithReference", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentPrecutPaper {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentPrecutPaper", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentPrintByRoomOrByBoard {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentPrintByRoomOrByBoard", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentPrintEmptyRailStrips {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentPrintEmptyRailStrips", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentPrintLogo {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentPrintLogo", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentPrintWithPrices {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentPrintWithPrices", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentProductListInCsv {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentProductListInCsv", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentProductListWithPricesInCsv {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentProductListWithPricesInCsv", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesDocumentWiringAccessories {
            get {
                return ResourceManager.GetString("ProjectPropertiesDocumentWiringAccessories", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesExportHagercad {
            get {
                return ResourceManager.GetString("ProjectPropertiesExportHagercad", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesInfoModificationEmailError {
            get {
                return ResourceManager.GetString("ProjectPropertiesInfoModificationEmailError", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesInfoModificationLengthError {
            get {
                return ResourceManager.GetString("ProjectPropertiesInfoModificationLengthError", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesInfoModificationProjectNameError {
            get {
                return ResourceManager.GetString("ProjectPropertiesInfoModificationProjectNameError", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesInfoModificationSpecialCharError {
            get {
                return ResourceManager.GetString("ProjectPropertiesInfoModificationSpecialCharError", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesIsNoteRequired {
            get {
                return ResourceManager.GetString("ProjectPropertiesIsNoteRequired", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesManuallyAdded {
            get {
                return ResourceManager.GetString("ProjectPropertiesManuallyAdded", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesOtherProducts {
            get {
                return ResourceManager.GetString("ProjectPropertiesOtherProducts", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenButtonDocument {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenButtonDocument", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenDialogEnclosure {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenDialogEnclosure", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenDialogEnclosureSelect {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenDialogEnclosureSelect", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelEnclosure {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelEnclosure", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelModules {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelModules", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelNoProductAddedYet {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelNoProductAddedYet", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelNoProducts {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelNoProducts", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelNoRails {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelNoRails", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelNumberOfProducts {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelNumberOfProducts", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelNumberOfRails {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelNumberOfRails", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelOneProduct {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelOneProduct", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelOneRail {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelOneRail", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelProject {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelProject", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelProjectName {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelProjectName", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesScreenLabelProjects {
            get {
                return ResourceManager.GetString("ProjectPropertiesScreenLabelProjects", resourceCulture);
            }
        }
        
        public static string ProjectPropertiesViewAndEditCommunication {
            get {
                return ResourceManager.GetString("ProjectPropertiesViewAndEditCommunication", resourceCulture);
            }
        }
        
        public static string ProjectScreenSearchNoResultsMessage {
            get {
                return ResourceManager.GetString("ProjectScreenSearchNoResultsMessage", resourceCulture);
            }
        }
        
        public static string ProjectScreenSearchNoResultsTitle {
            get {
                return ResourceManager.GetString("ProjectScreenSearchNoResultsTitle", resourceCulture);
            }
        }
        
        public static string ProjectSearchScreenInfo {
            get {
                return ResourceManager.GetString("ProjectSearchScreenInfo", resourceCulture);
            }
        }
        
        public static string ProjectSearchScreenNoResultsMessage {
            get {
                return ResourceManager.GetString("ProjectSearchScreenNoResultsMessage", resourceCulture);
            }
        }
        
        public static string ProjectSettingsDocumentPrintHorizontalLines {
            get {
                return ResourceManager.GetString("ProjectSettingsDocumentPrintHorizontalLines", resourceCulture);
            }
        }
        
        public static string ProjectSettingsLabel {
            get {
                return ResourceManager.GetString("ProjectSettingsLabel", resourceCulture);
            }
        }
        
        public static string ProjectSettingsMyCompanyDetails {
            get {
                return ResourceManager.GetString("ProjectSettingsMyCompanyDetails", resourceCulture);
            }
        }
        
        public static string ProjectSettingsMyCompanyLabel {
            get {
                return ResourceManager.GetString("ProjectSettingsMyCompanyLabel", resourceCulture);
            }
        }
        
        public static string ProjectSettingsPageTitle {
            get {
                return ResourceManager.GetString("ProjectSettingsPageTitle", resourceCulture);
            }
        }
        
        public static string ProjectShoopingListExportTitle {
            get {
                return ResourceManager.GetString("ProjectShoopingListExportTitle", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListBoard {
            get {
                return ResourceManager.GetString("ProjectShoppingListBoard", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListDistributionBoard {
            get {
                return ResourceManager.GetString("ProjectShoppingListDistributionBoard", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListExportCsvButton {
            get {
                return ResourceManager.GetString("ProjectShoppingListExportCsvButton", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListExportCsvWithoutPrices {
            get {
                return ResourceManager.GetString("ProjectShoppingListExportCsvWithoutPrices", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListExportCsvWithPrices {
            get {
                return ResourceManager.GetString("ProjectShoppingListExportCsvWithPrices", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListFlowProducts {
            get {
                return ResourceManager.GetString("ProjectShoppingListFlowProducts", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListFlowProductsBannerText {
            get {
                return ResourceManager.GetString("ProjectShoppingListFlowProductsBannerText", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListBrarorenReadyProducts {
            get {
                return ResourceManager.GetString("ProjectShoppingListBrarorenReadyProducts", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListInventory {
            get {
                return ResourceManager.GetString("ProjectShoppingListInventory", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListManuallyAdded {
            get {
                return ResourceManager.GetString("ProjectShoppingListManuallyAdded", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListMeterBoard {
            get {
                return ResourceManager.GetString("ProjectShoppingListMeterBoard", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListMultipleProductsText {
            get {
                return ResourceManager.GetString("ProjectShoppingListMultipleProductsText", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListNoProductsText {
            get {
                return ResourceManager.GetString("ProjectShoppingListNoProductsText", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListObsoleteMultipleProducts {
            get {
                return ResourceManager.GetString("ProjectShoppingListObsoleteMultipleProducts", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListObsoleteProductInfo {
            get {
                return ResourceManager.GetString("ProjectShoppingListObsoleteProductInfo", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListObsoleteSingleProduct {
            get {
                return ResourceManager.GetString("ProjectShoppingListObsoleteSingleProduct", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListOfflineBannerText {
            get {
                return ResourceManager.GetString("ProjectShoppingListOfflineBannerText", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListOfflineText {
            get {
                return ResourceManager.GetString("ProjectShoppingListOfflineText", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListOfflineTitle {
            get {
                return ResourceManager.GetString("ProjectShoppingListOfflineTitle", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListOneProductText {
            get {
                return ResourceManager.GetString("ProjectShoppingListOneProductText", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListOrderOnlineButton {
            get {
                return ResourceManager.GetString("ProjectShoppingListOrderOnlineButton", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListOrderOnlineTitle {
            get {
                return ResourceManager.GetString("ProjectShoppingListOrderOnlineTitle", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListPublicPrices {
            get {
                return ResourceManager.GetString("ProjectShoppingListPublicPrices", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListScreenTitle {
            get {
                return ResourceManager.GetString("ProjectShoppingListScreenTitle", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListSelectAll {
            get {
                return ResourceManager.GetString("ProjectShoppingListSelectAll", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListSelectedProducts {
            get {
                return ResourceManager.GetString("ProjectShoppingListSelectedProducts", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListSelectedProductText {
            get {
                return ResourceManager.GetString("ProjectShoppingListSelectedProductText", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListTotalPrice {
            get {
                return ResourceManager.GetString("ProjectShoppingListTotalPrice", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListTotalQuantity {
            get {
                return ResourceManager.GetString("ProjectShoppingListTotalQuantity", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListUnselectAll {
            get {
                return ResourceManager.GetString("ProjectShoppingListUnselectAll", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListWarningSentence {
            get {
                return ResourceManager.GetString("ProjectShoppingListWarningSentence", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListWarningTitle {
            get {
                return ResourceManager.GetString("ProjectShoppingListWarningTitle", resourceCulture);
            }
        }
        
        public static string ProjectShoppingListZPlanProducts {
            get {
                return ResourceManager.GetString("ProjectShoppingListZPlanProducts", resourceCulture);
            }
        }
        
        public static string ProjectsListCloudCannotDelete {
            get {
                return ResourceManager.GetString("ProjectsListCloudCannotDelete", resourceCulture);
            }
        }
        
        public static string ProjectsLoginText {
            get {
                return ResourceManager.GetString("ProjectsLoginText", resourceCulture);
            }
        }
        
        public static string ProjectsOfflineMode {
            get {
                return ResourceManager.GetString("ProjectsOfflineMode", resourceCulture);
            }
        }
        
        public static string ProjectsScreenSearchProjectTitle {
            get {
                return ResourceManager.GetString("ProjectsScreenSearchProjectTitle", resourceCulture);
            }
        }
        
        public static string ProjectSynchronizationServiceError {
            get {
                return ResourceManager.GetString("ProjectSynchronizationServiceError", resourceCulture);
            }
        }
        
        public static string ProjectSynchronizationServiceRetryDownloadProjects {
            get {
                return ResourceManager.GetString("ProjectSynchronizationServiceRetryDownloadProjects", resourceCulture);
            }
        }
        
        public static string ProjectToolBoards {
            get {
                return ResourceManager.GetString("ProjectToolBoards", resourceCulture);
            }
        }
        
        public static string ProjectToolDistributionBoard {
            get {
                return ResourceManager.GetString("ProjectToolDistributionBoard", resourceCulture);
            }
        }
        
        public static string ProjectToolDistributionBoardDefaultDescription {
            get {
                return ResourceManager.GetString("ProjectToolDistributionBoardDefaultDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolDocuments {
            get {
                return ResourceManager.GetString("ProjectToolDocuments", resourceCulture);
            }
        }
        
        public static string ProjectToolDocumentsDefaultDescription {
            get {
                return ResourceManager.GetString("ProjectToolDocumentsDefaultDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolDocumentsLabelsDescription {
            get {
                return ResourceManager.GetString("ProjectToolDocumentsLabelsDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolInfoClient {
            get {
                return ResourceManager.GetString("ProjectToolInfoClient", resourceCulture);
            }
        }
        
        public static string ProjectToolInfoNotCompleted {
            get {
                return ResourceManager.GetString("ProjectToolInfoNotCompleted", resourceCulture);
            }
        }
        
        public static string ProjectToolInfoProjectDetailsTitle {
            get {
                return ResourceManager.GetString("ProjectToolInfoProjectDetailsTitle", resourceCulture);
            }
        }
        
        public static string ProjectToolInfoProjectName {
            get {
                return ResourceManager.GetString("ProjectToolInfoProjectName", resourceCulture);
            }
        }
        
        public static string ProjectToolInfoSiteAddress {
            get {
                return ResourceManager.GetString("ProjectToolInfoSiteAddress", resourceCulture);
            }
        }
        
        public static string ProjectToolInventory {
            get {
                return ResourceManager.GetString("ProjectToolInventory", resourceCulture);
            }
        }
        
        public static string ProjectToolInventoryDefaultDescription {
            get {
                return ResourceManager.GetString("ProjectToolInventoryDefaultDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolInventoryMessage {
            get {
                return ResourceManager.GetString("ProjectToolInventoryMessage", resourceCulture);
            }
        }
        
        public static string ProjectToolLabelingForWiringAccessories {
            get {
                return ResourceManager.GetString("ProjectToolLabelingForWiringAccessories", resourceCulture);
            }
        }
        
        public static string ProjectToolLabels {
            get {
                return ResourceManager.GetString("ProjectToolLabels", resourceCulture);
            }
        }
        
        public static string ProjectToolLabelsDefaultDescription {
            get {
                return ResourceManager.GetString("ProjectToolLabelsDefaultDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolMeterboard {
            get {
                return ResourceManager.GetString("ProjectToolMeterboard", resourceCulture);
            }
        }
        
        public static string ProjectToolMeterboardText {
            get {
                return ResourceManager.GetString("ProjectToolMeterboardText", resourceCulture);
            }
        }
        
        public static string ProjectToolMultipleDistributionBoardText {
            get {
                return ResourceManager.GetString("ProjectToolMultipleDistributionBoardText", resourceCulture);
            }
        }
        
        public static string ProjectToolMultipleFieldsText {
            get {
                return ResourceManager.GetString("ProjectToolMultipleFieldsText", resourceCulture);
            }
        }
        
        public static string ProjectToolMultipleMetersText {
            get {
                return ResourceManager.GetString("ProjectToolMultipleMetersText", resourceCulture);
            }
        }
        
        public static string ProjectToolMultipleModularProductText {
            get {
                return ResourceManager.GetString("ProjectToolMultipleModularProductText", resourceCulture);
            }
        }
        
        public static string ProjectToolMultipleProductsText {
            get {
                return ResourceManager.GetString("ProjectToolMultipleProductsText", resourceCulture);
            }
        }
        
        public static string ProjectToolMultipleRailsText {
            get {
                return ResourceManager.GetString("ProjectToolMultipleRailsText", resourceCulture);
            }
        }
        
        public static string ProjectToolMultipleRoomsText {
            get {
                return ResourceManager.GetString("ProjectToolMultipleRoomsText", resourceCulture);
            }
        }
        
        public static string ProjectToolPictures {
            get {
                return ResourceManager.GetString("ProjectToolPictures", resourceCulture);
            }
        }
        
        public static string ProjectToolProductsList {
            get {
                return ResourceManager.GetString("ProjectToolProductsList", resourceCulture);
            }
        }
        
        public static string ProjectToolProductsListDefaultDescription {
            get {
                return ResourceManager.GetString("ProjectToolProductsListDefaultDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolProductsListLabelsDescription {
            get {
                return ResourceManager.GetString("ProjectToolProductsListLabelsDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolsCommunicationBoxDescription {
            get {
                return ResourceManager.GetString("ProjectToolsCommunicationBoxDescription", resourceCulture);
            }
        }
        
        public static string ProjectToolSingleDistributionBoardText {
            get {
                return ResourceManager.GetString("ProjectToolSingleDistributionBoardText", resourceCulture);
            }
        }
        
        public static string ProjectToolSingleFieldText {
            get {
                return ResourceManager.GetString("ProjectToolSingleFieldText", resourceCulture);
            }
        }
        
        public static string ProjectToolSingleMeterText {
            get {
                return ResourceManager.GetString("ProjectToolSingleMeterText", resourceCulture);
            }
        }
        
        public static string ProjectToolSingleModularProductText {
            get {
                return ResourceManager.GetString("ProjectToolSingleModularProductText", resourceCulture);
            }
        }
        
        public static string ProjectToolSingleProductText {
            get {
                return ResourceManager.GetString("ProjectToolSingleProductText", resourceCulture);
            }
        }
        
        public static string ProjectToolSingleRailText {
            get {
                return ResourceManager.GetString("ProjectToolSingleRailText", resourceCulture);
            }
        }
        
        public static string ProjectToolSingleRoomText {
            get {
                return ResourceManager.GetString("ProjectToolSingleRoomText", resourceCulture);
            }
        }
        
        public static string ProjectToolSLSText {
            get {
                return ResourceManager.GetString("ProjectToolSLSText", resourceCulture);
            }
        }
        
        public static string ProjectToolTools {
            get {
                return ResourceManager.GetString("ProjectToolTools", resourceCulture);
            }
        }
        
        public static string ProjectToolWiringAccessoriesLabelingDescription {
            get {
                return ResourceManager.GetString("ProjectToolWiringAccessoriesLabelingDescription", resourceCulture);
            }
        }
        
        public static string ProjectVersionCheckErrorMessage {
            get {
                return ResourceManager.GetString("ProjectVersionCheckErrorMessage", resourceCulture);
            }
        }
        
        public static string RangesScreenTitle {
            get {
                return ResourceManager.GetString("RangesScreenTitle", resourceCulture);
            }
        }
        
        public static string ReleaseNotes420 {
            get {
                return ResourceManager.GetString("ReleaseNotes420", resourceCulture);
            }
        }
        
        public static string ReleasePushText420 {
            get {
                return ResourceManager.GetString("ReleasePushText420", resourceCulture);
            }
        }
        
        public static string ReleasePushTitle420 {
            get {
                return ResourceManager.GetString("ReleasePushTitle420", resourceCulture);
            }
        }
        
        public static string RemoveContributorsError {
            get {
                return ResourceManager.GetString("RemoveContributorsError", resourceCulture);
            }
        }
        
        public static string ReportFileTypePDF {
            get {
                return ResourceManager.GetString("ReportFileTypePDF", resourceCulture);
            }
        }
        
        public static string ReportGenerationResultsScreenCorruptedReport {
            get {
                return ResourceManager.GetString("ReportGenerationResultsScreenCorruptedReport", resourceCulture);
            }
        }
        
        public static string ReportGenerationResultsScreenExpiredReport {
            get {
                return ResourceManager.GetString("ReportGenerationResultsScreenExpiredReport", resourceCulture);
            }
        }
        
        public static string RockerMaterialModificationScreenMountingType {
            get {
                return ResourceManager.GetString("RockerMaterialModificationScreenMountingType", resourceCulture);
            }
        }
    }
}
