namespace Message.Portable.Resources {
    public partial class AppResources {
        public static string RockerMaterialModificationScreenProductType {
            get {
                return AppResources.ResourceManager.GetString("RockerMaterialModificationScreenProductType", AppResources.resourceCulture);
            }
        }
        public static string RockerMaterialModificationScreenTitle {
            get {
                return AppResources.ResourceManager.GetString("RockerMaterialModificationScreenTitle", AppResources.resourceCulture);
            }
        }
        public static string RoomRenameAlreadyUsed {
            get {
                return AppResources.ResourceManager.GetString("RoomRenameAlreadyUsed", AppResources.resourceCulture);
            }
        }
        public static string RoomRenameDontUseExistingName {
            get {
                return AppResources.ResourceManager.GetString("RoomRenameDontUseExistingName", AppResources.resourceCulture);
            }
        }
        public static string RoomRenameErrorLength {
            get {
                return AppResources.ResourceManager.GetString("RoomRenameErrorLength", AppResources.resourceCulture);
            }
        }
        public static string RoomRenameTitle {
            get {
                return AppResources.ResourceManager.GetString("RoomRenameTitle", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewDetails {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewDetails", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewDetailsTipDragTitle {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewDetailsTipDragTitle", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventory {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventory", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryDeleteHeatingAppliance {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryDeleteHeatingAppliance", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryDeleteLightingArea {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryDeleteLightingArea", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryDeleteSpecializedCircuit {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryDeleteSpecializedCircuit", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryLightingPoint {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryLightingPoint", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryLightingPoints {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryLightingPoints", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryMaxHeatingItems {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryMaxHeatingItems", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryMaxLightingAreas {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryMaxLightingAreas", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryMaxSpecializedCircuits {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryMaxSpecializedCircuits", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryObsoleteProduct {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryObsoleteProduct", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventoryObsoleteProductMessage {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventoryObsoleteProductMessage", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventorySpot {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventorySpot", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewInventorySpots {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewInventorySpots", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewMaximum25Reached {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewMaximum25Reached", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewNotes {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewNotes", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewNotesPlaceholder {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewNotesPlaceholder", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewOverview {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewOverview", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewPhotos {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewPhotos", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewRemoveRoomConfirm {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewRemoveRoomConfirm", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewTabPicturesDetails {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewTabPicturesDetails", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewViewListOfRoomNoRoom {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewViewListOfRoomNoRoom", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewViewPopupMenuDelete {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewViewPopupMenuDelete", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewViewPopupMenuListOfRoom {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewViewPopupMenuListOfRoom", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewViewPopupMenuNewRoom {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewViewPopupMenuNewRoom", AppResources.resourceCulture);
            }
        }
        public static string RoomsOverviewViewPopupMenuRename {
            get {
                return AppResources.ResourceManager.GetString("RoomsOverviewViewPopupMenuRename", AppResources.resourceCulture);
            }
        }
        public static string RoomsScreenMinimumQuantityMessage {
            get {
                return AppResources.ResourceManager.GetString("RoomsScreenMinimumQuantityMessage", AppResources.resourceCulture);
            }
        }
        public static string RoomsTexturesScreenCurrentRoom {
            get {
                return AppResources.ResourceManager.GetString("RoomsTexturesScreenCurrentRoom", AppResources.resourceCulture);
            }
        }
        public static string RoomsTexturesScreenOneOrMoreRooms {
            get {
                return AppResources.ResourceManager.GetString("RoomsTexturesScreenOneOrMoreRooms", AppResources.resourceCulture);
            }
        }
        public static string RoomsTexturesScreenThisElement {
            get {
                return AppResources.ResourceManager.GetString("RoomsTexturesScreenThisElement", AppResources.resourceCulture);
            }
        }
        public static string RoomsTexturesScreenTitle {
            get {
                return AppResources.ResourceManager.GetString("RoomsTexturesScreenTitle", AppResources.resourceCulture);
            }
        }
        public static string RoomTypesNewTitle {
            get {
                return AppResources.ResourceManager.GetString("RoomTypesNewTitle", AppResources.resourceCulture);
            }
        }
        public static string SearchScreenFTSNotPopulatedMessage {
            get {
                return AppResources.ResourceManager.GetString("SearchScreenFTSNotPopulatedMessage", AppResources.resourceCulture);
            }
        }
        public static string SearchScreenFTSNotPopulatedTitle {
            get {
                return AppResources.ResourceManager.GetString("SearchScreenFTSNotPopulatedTitle", AppResources.resourceCulture);
            }
        }
        public static string SearchScreenNoResultsMessage {
            get {
                return AppResources.ResourceManager.GetString("SearchScreenNoResultsMessage", AppResources.resourceCulture);
            }
        }
        public static string SearchScreenNoResultsTitle {
            get {
                return AppResources.ResourceManager.GetString("SearchScreenNoResultsTitle", AppResources.resourceCulture);
            }
        }
        public static string SearchScreenOtherResults {
            get {
                return AppResources.ResourceManager.GetString("SearchScreenOtherResults", AppResources.resourceCulture);
            }
        }
        public static string SearchScreenProducts {
            get {
                return AppResources.ResourceManager.GetString("SearchScreenProducts", AppResources.resourceCulture);
            }
        }
        public static string SeeAllProductAccessories {
            get {
                return AppResources.ResourceManager.GetString("SeeAllProductAccessories", AppResources.resourceCulture);
            }
        }
        public static string SelectedBacklightOptionLimit {
            get {
                return AppResources.ResourceManager.GetString("SelectedBacklightOptionLimit", AppResources.resourceCulture);
            }
        }
        public static string SelectMeterAboveDistributionMax {
            get {
                return AppResources.ResourceManager.GetString("SelectMeterAboveDistributionMax", AppResources.resourceCulture);
            }
        }
        public static string SelectMeterScreenSelectMeter {
            get {
                return AppResources.ResourceManager.GetString("SelectMeterScreenSelectMeter", AppResources.resourceCulture);
            }
        }
        public static string SelectProductTypeScreenSelectProductType {
            get {
                return AppResources.ResourceManager.GetString("SelectProductTypeScreenSelectProductType", AppResources.resourceCulture);
            }
        }
        public static string SelectRangeScreenSelectRange {
            get {
                return AppResources.ResourceManager.GetString("SelectRangeScreenSelectRange", AppResources.resourceCulture);
            }
        }
        public static string SelectRangeScreenWALabeling {
            get {
                return AppResources.ResourceManager.GetString("SelectRangeScreenWALabeling", AppResources.resourceCulture);
            }
        }
        public static string SelectTheFloor {
            get {
                return AppResources.ResourceManager.GetString("SelectTheFloor", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailButtonText {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailButtonText", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailFooterLine1 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailFooterLine1", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailFooterLine2 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailFooterLine2", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailFooterLine3 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailFooterLine3", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailHello {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailHello", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailLine1 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailLine1", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailLine2 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailLine2", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailLine3 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailLine3", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailLine4 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailLine4", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailLine5 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailLine5", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailLine6 {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailLine6", AppResources.resourceCulture);
            }
        }
        public static string SendGridContributorEmailTitle {
            get {
                return AppResources.ResourceManager.GetString("SendGridContributorEmailTitle", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailButtonText {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailButtonText", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailFooterLine1 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailFooterLine1", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailFooterLine2 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailFooterLine2", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailFooterLine3 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailFooterLine3", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailHello {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailHello", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailLine1 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailLine1", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailLine2 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailLine2", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailLine3 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailLine3", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailLine4 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailLine4", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailLine5 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailLine5", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailLine6 {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailLine6", AppResources.resourceCulture);
            }
        }
        public static string SendGridEmailTitle {
            get {
                return AppResources.ResourceManager.GetString("SendGridEmailTitle", AppResources.resourceCulture);
            }
        }
        public static string SendGridPhone {
            get {
                return AppResources.ResourceManager.GetString("SendGridPhone", AppResources.resourceCulture);
            }
        }
        public static string SettingsCountryConfirmChange {
            get {
                return AppResources.ResourceManager.GetString("SettingsCountryConfirmChange", AppResources.resourceCulture);
            }
        }
        public static string SettingsPrivacyDeleteMyAccountLabel {
            get {
                return AppResources.ResourceManager.GetString("SettingsPrivacyDeleteMyAccountLabel", AppResources.resourceCulture);
            }
        }
        public static string SettingsPrivacyLabelDataPrivacy {
            get {
                return AppResources.ResourceManager.GetString("SettingsPrivacyLabelDataPrivacy", AppResources.resourceCulture);
            }
        }
        public static string SettingsPrivacyLabelLegalMentions {
            get {
                return AppResources.ResourceManager.GetString("SettingsPrivacyLabelLegalMentions", AppResources.resourceCulture);
            }
        }
        public static string SettingsPrivacyLabelShareMyData {
            get {
                return AppResources.ResourceManager.GetString("SettingsPrivacyLabelShareMyData", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBack {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBack", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWith {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWith", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithAgilo {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithAgilo", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithAhlsell {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithAhlsell", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithAlgorel {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithAlgorel", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithComafranc {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithComafranc", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithElbridge {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithElbridge", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithElektroskandia {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithElektroskandia", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithBrarorenRadar {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithBrarorenRadar", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithOnninen {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithOnninen", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithPartelec {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithPartelec", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithDravanor {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithDravanor", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithSiele {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithSiele", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithSocoda {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithSocoda", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithSolar {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithSolar", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithSonepar {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithSonepar", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListBuyWithYesss {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListBuyWithYesss", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListDescription {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListDescription", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListExportCsvDescription {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListExportCsvDescription", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListExportCsvQuantity {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListExportCsvQuantity", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListExportCsvReference {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListExportCsvReference", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListExportCsvTotalPrice {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListExportCsvTotalPrice", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListExportCsvUnitPrice {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListExportCsvUnitPrice", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListExternalPartnerComingSoon {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListExternalPartnerComingSoon", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListExternalPartnerOpeningError {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListExternalPartnerOpeningError", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListMultipleUnitsText {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListMultipleUnitsText", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListProductPackQuantity {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListProductPackQuantity", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListProductPrice {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListProductPrice", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListProductTotalQuantity {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListProductTotalQuantity", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListProductTotalSelectProducts {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListProductTotalSelectProducts", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListSelectPartner {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListSelectPartner", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListShared {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListShared", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListSingleUnitText {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListSingleUnitText", AppResources.resourceCulture);
            }
        }
        public static string ShoppingListTitle {
            get {
                return AppResources.ResourceManager.GetString("ShoppingListTitle", AppResources.resourceCulture);
            }
        }
        public static string ShowroomCopyAlbumPicturesTitle {
            get {
                return AppResources.ResourceManager.GetString("ShowroomCopyAlbumPicturesTitle", AppResources.resourceCulture);
            }
        }
        public static string ShowroomDeleteAlbumMultiplePicturesText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomDeleteAlbumMultiplePicturesText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomDeleteAlbumPictureText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomDeleteAlbumPictureText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomLoadFromGalleryPopUpSettingsText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomLoadFromGalleryPopUpSettingsText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomLoadFromGalleryPopUpSettingsTitle {
            get {
                return AppResources.ResourceManager.GetString("ShowroomLoadFromGalleryPopUpSettingsTitle", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenAlbumNameErrorText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenAlbumNameErrorText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenCloseViewQuestion {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenCloseViewQuestion", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenCreateAlbumText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenCreateAlbumText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenEmptyTabText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenEmptyTabText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenEntryDescription {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenEntryDescription", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenInspiration {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenInspiration", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenInspirationConnectionText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenInspirationConnectionText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenInspirationConnectionTitle {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenInspirationConnectionTitle", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenInspirationConnectionTryAgain {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenInspirationConnectionTryAgain", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenMultiplePicturesText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenMultiplePicturesText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenMyAlbums {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenMyAlbums", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenOldestFirst {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenOldestFirst", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenOnePictureText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenOnePictureText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenRecentFirst {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenRecentFirst", AppResources.resourceCulture);
            }
        }
        public static string ShowroomScreenSortByAlbumName {
            get {
                return AppResources.ResourceManager.GetString("ShowroomScreenSortByAlbumName", AppResources.resourceCulture);
            }
        }
        public static string ShowroomTakePhotoPopUpSettingsText {
            get {
                return AppResources.ResourceManager.GetString("ShowroomTakePhotoPopUpSettingsText", AppResources.resourceCulture);
            }
        }
        public static string ShowroomTakePhotoPopUpSettingsTitle {
            get {
                return AppResources.ResourceManager.GetString("ShowroomTakePhotoPopUpSettingsTitle", AppResources.resourceCulture);
            }
        }
        public static string SpecializedCircuitDetailsScreenAmperage {
            get {
                return AppResources.ResourceManager.GetString("SpecializedCircuitDetailsScreenAmperage", AppResources.resourceCulture);
            }
        }
        public static string SpecializedCircuitDetailsScreenAppliance {
            get {
                return AppResources.ResourceManager.GetString("SpecializedCircuitDetailsScreenAppliance", AppResources.resourceCulture);
            }
        }
        public static string SpecializedCircuitDetailsScreenInvalidAppliance {
            get {
                return AppResources.ResourceManager.GetString("SpecializedCircuitDetailsScreenInvalidAppliance", AppResources.resourceCulture);
            }
        }
        public static string SpecializedCircuitDetailsScreenTitle {
            get {
                return AppResources.ResourceManager.GetString("SpecializedCircuitDetailsScreenTitle", AppResources.resourceCulture);
            }
        }
        public static string TabPicturesAddPicture {
            get {
                return AppResources.ResourceManager.GetString("TabPicturesAddPicture", AppResources.resourceCulture);
            }
        }
        public static string TabPicturesDetails {
            get {
                return AppResources.ResourceManager.GetString("TabPicturesDetails", AppResources.resourceCulture);
            }
        }
        public static string TabProjectsCreateProductLists {
            get {
                return AppResources.ResourceManager.GetString("TabProjectsCreateProductLists", AppResources.resourceCulture);
            }
        }
        public static string TabProjectsEmptySubtitle {
            get {
                return AppResources.ResourceManager.GetString("TabProjectsEmptySubtitle", AppResources.resourceCulture);
            }
        }
        public static string TabProjectsMakeInventories {
            get {
                return AppResources.ResourceManager.GetString("TabProjectsMakeInventories", AppResources.resourceCulture);
            }
        }
        public static string TabProjectsNewProjectBenefits {
            get {
                return AppResources.ResourceManager.GetString("TabProjectsNewProjectBenefits", AppResources.resourceCulture);
            }
        }
        public static string TabProjectsPrintLabels {
            get {
                return AppResources.ResourceManager.GetString("TabProjectsPrintLabels", AppResources.resourceCulture);
            }
        }
        public static string TabProjectsPrintWiringDiagram {
            get {
                return AppResources.ResourceManager.GetString("TabProjectsPrintWiringDiagram", AppResources.resourceCulture);
            }
        }
        public static string TabProjectsStartCreating {
            get {
                return AppResources.ResourceManager.GetString("TabProjectsStartCreating", AppResources.resourceCulture);
            }
        }
        public static string TabTypeCatalog {
            get {
                return AppResources.ResourceManager.GetString("TabTypeCatalog", AppResources.resourceCulture);
            }
        }
        public static string TabTypeHelp {
            get {
                return AppResources.ResourceManager.GetString("TabTypeHelp", AppResources.resourceCulture);
            }
        }
        public static string TabTypeHome {
            get {
                return AppResources.ResourceManager.GetString("TabTypeHome", AppResources.resourceCulture);
            }
        }
        public static string TabTypeProjects {
            get {
                return AppResources.ResourceManager.GetString("TabTypeProjects", AppResources.resourceCulture);
            }
        }
        public static string TabTypeShowroom {
            get {
                return AppResources.ResourceManager.GetString("TabTypeShowroom", AppResources.resourceCulture);
            }
        }
        public static string TechnicalFeaturesScreen {
            get {
                return AppResources.ResourceManager.GetString("TechnicalFeaturesScreen", AppResources.resourceCulture);
            }
        }
        public static string TutorialGotIt {
            get {
                return AppResources.ResourceManager.GetString("TutorialGotIt", AppResources.resourceCulture);
            }
        }
        public static string VersionChangesPopupLatestChangesContent {
            get {
                return AppResources.ResourceManager.GetString("VersionChangesPopupLatestChangesContent", AppResources.resourceCulture);
            }
        }
        public static string VersionChangesPopupStopDisplaying {
            get {
                return AppResources.ResourceManager.GetString("VersionChangesPopupStopDisplaying", AppResources.resourceCulture);
            }
        }
        public static string VersionChangesPopupTitle {
            get {
                return AppResources.ResourceManager.GetString("VersionChangesPopupTitle", AppResources.resourceCulture);
            }
        }
        public static string VisionAccessoriesScreenTitle {
            get {
                return AppResources.ResourceManager.GetString("VisionAccessoriesScreenTitle", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationEnclosureTypeTitle {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationEnclosureTypeTitle", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsConfigurationUpdatedDetails {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsConfigurationUpdatedDetails", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsConfigurationUpdatedTitle {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsConfigurationUpdatedTitle", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsMainSwitch {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsMainSwitch", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsNumberOfCircuits {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsNumberOfCircuits", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsNumberOfMCB {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsNumberOfMCB", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsNumberOfMCBDirect {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsNumberOfMCBDirect", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsNumberOfRCBO {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsNumberOfRCBO", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsOptions {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsOptions", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsOptionsDetails {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsOptionsDetails", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsOptionsNo {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsOptionsNo", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsOptionsYes {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsOptionsYes", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsPowerSupply {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsPowerSupply", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationInstallationNeedsTitle {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationInstallationNeedsTitle", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsBellTransformers {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsBellTransformers", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsMCBs1PDirect {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsMCBs1PDirect", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsMCBs1PNCurveB {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsMCBs1PNCurveB", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsMCBs1PNCurveC {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsMCBs1PNCurveC", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsMCBs1PNDirect {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsMCBs1PNDirect", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsMCBs2x1PN16A {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsMCBs2x1PN16A", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsMCBs2x1PN20A {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsMCBs2x1PN20A", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsModularSockets2PT {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsModularSockets2PT", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsRCBOs1PN {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsRCBOs1PN", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsRCBOs3PN {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsRCBOs3PN", AppResources.resourceCulture);
            }
        }
        public static string VisionConfigurationOptionsTitle {
            get {
                return AppResources.ResourceManager.GetString("VisionConfigurationOptionsTitle", AppResources.resourceCulture);
            }
        }
    }
}
