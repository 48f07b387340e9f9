/*
 * Supplies the fixed strings used to describe Firebase analytics events: content types,
 * categories, item ids and a success status. The values are held in private constants and exposed
 * only through protected read-only getters, so only derived classes can read them and none can
 * change them. The class keeps no state and sends nothing itself. Many item ids equal the App
 * Center event name strings; project creation differs, with "Creation" here and "project_creation"
 * there.
 */
namespace RenroFen.Services.Implementation.Analytics
{
    /// <summary>
    /// The class is not abstract, but it has no public members, so its values are reachable only
    /// from a derived class.
    /// </summary>
    public class BaseFirebaseAnalyticsService
    {
        /// <summary>
        /// Three content-type strings, each returned by exactly one protected getter below.
        /// </summary>
        private const string ConstantTabContentType = "tab";
        private const string ConstantButtonContentType = "button";
        private const string ConstantAuthenticationContentType = "authentication";

        /// <summary>
        /// Casing is kept exactly as written: "General" and "Project" are capitalised while the
        /// other categories are lower case, and changing either changes the reported value.
        /// </summary>
        private const string ConstantGeneralCategory = "General";
        private const string ConstantProjectCategory = "Project";
        private const string ConstantWebviewsCategory = "webviews";
        private const string ConstantLoginCategory = "login";
        private const string ConstantGdprCategory = "gdpr";
        private const string ConstantProjectsCategory = "projects";
        private const string ConstantShowroomCategory = "showroom";
        private const string ConstantSupportCategory = "support";
        private const string ConstantCatalogueCategory = "catalogue";
        private const string ConstantNotificationsCategory = "notifications";

        private const string ConstantAddProductToProjectItemId = "add_product_to_project";
        /// <summary>
        /// Unlike most ids here, this one does not match its App Center counterpart
        /// "project_creation".
        /// </summary>
        private const string ConstantProjectCreationItemId = "Creation";
        private const string ConstantCreateAccountOrLoginItemId = "create_account_or_login";
        private const string ConstantCreateAlbumItemId = "create_album";
        private const string ConstantAddPhotoInAlbumItemId = "add_photo_in_album";
        private const string ConstantGenerateLabelingItemId = "print_labels";
        private const string ConstantSearchProjecItemId = "search_project";
        private const string ConstantSearchProductemId = "search_product";
        /// <summary>
        /// Exposed as NotificationsRefusalItemId rather than through a getter whose name contains
        /// disable.
        /// </summary>
        private const string ConstantDisableItemId = "disable";
        /// <summary>
        /// The same text App Center sends as its GDPR consent event name.
        /// </summary>
        private const string ConstantAgreeItemId = "agree";
        /// <summary>
        /// Read through ConstantSuccessStatusParameter, which is a property despite its Constant
        /// prefix.
        /// </summary>
        private const string ConstantSuccessStatus = "success";

        private const string ConstantShoppingListItemId = "shopping_list";
        /// <summary>
        /// The same strings App Center uses as suffixes after the amount and currency; here they
        /// stand alone as item ids.
        /// </summary>
        private const string ConstantShoppingListValueItemId = "shoppinglist_value";
        private const string ConstantShoppingListDravanorValueItemId = "shoppinglist_value_dravanor";
        private const string ConstantShoppingListValueYesssItemId = "shoppinglist_value_yesss";
        private const string ConstantOrderOnlineItemId = "order_online";
        private const string ConstantShoppingListExportCsvItemId = "shopping_list_CSV";
        private const string ConstantOrderWithDravanorItemId = "order_online_Dravanor";
        private const string ConstantOrderWithYesssItemId = "order_online_Yesss";

        private const string ConstantInventoryItemId = "inventory";
        private const string ConstantDistributionBoardItemId = "distribution_board";
        private const string ConstantLabelConfiguratorItemId = "label_configurator";
        private const string ConstantMultiUserItemId = "multiuser";
        private const string ConstantTrainingsItemId = "trainings";
        private const string ConstantNewsItemId = "news";
        private const string ConstantNormsItemId = "norms";
        private const string ConstantDocumentationItemId = "documentation";
        /// <summary>
        /// ZplanProjectValidationItemId returns the "import" text on the following line.
        /// </summary>
        private const string ConstantZplanProjectCreationItemId = "ZPlan_projects_creation";
        private const string ConstantZplanProjectValidationItemId = "ZPlan_projects_import";

        private const string ConstantProjectsWithMeterBoardItemId = "projects_with_Meterboard";

        // Content type
        protected string TabContentType { get => ConstantTabContentType; }
        /// <summary>
        /// Each content-type getter returns its constant unchanged on every read.
        /// </summary>
        protected string AuthenticationContentType { get => ConstantAuthenticationContentType; }
        protected string ButtonContentType { get => ConstantButtonContentType; }

        // Category
        protected string LoginCategory { get => ConstantLoginCategory; }
        /// <summary>
        /// Category getters follow the same pattern; they compute nothing and hold no backing
        /// field.
        /// </summary>
        protected string GdprCategory { get => ConstantGdprCategory; }
        protected string ProjectsCategory { get => ConstantProjectsCategory; }
        protected string ShowroomCategory { get => ConstantShowroomCategory; }
        protected string SupportCategory { get => ConstantSupportCategory; }
        protected string CatalogueCategory { get => ConstantCatalogueCategory; }
        protected string NotificationsCategory { get => ConstantNotificationsCategory; }
        protected string GeneralCategory { get => ConstantGeneralCategory; }
        protected string ProjectCategory { get => ConstantProjectCategory; }
        protected string WebviewsCategory { get => ConstantWebviewsCategory; }

        // Items ids
        protected string ProjectCreationItemId { get => ConstantProjectCreationItemId; }
        /// <summary>
        /// Item-id getters for the project, search, account and album actions, with the same text
        /// as the matching App Center events.
        /// </summary>
        protected string AddProductToProjectItemId { get => ConstantAddProductToProjectItemId; }
        protected string GenerateLabelingItemId { get => ConstantGenerateLabelingItemId; }
        protected string SearchProjectItemId { get => ConstantSearchProjecItemId; }
        protected string SearchProductItemId { get => ConstantSearchProductemId; }
        protected string CreateAccountOrLoginItemId { get => ConstantCreateAccountOrLoginItemId; }
        protected string CreateAlbumItemId { get => ConstantCreateAlbumItemId; }
        protected string AgreeItemId { get => ConstantAgreeItemId; }
        protected string AddPhotoInAlbumItemId { get => ConstantAddPhotoInAlbumItemId; }


        /// <summary>
        /// Named like a constant but is a protected getter that returns "success".
        /// </summary>
        protected string ConstantSuccessStatusParameter { get => ConstantSuccessStatus; }

        protected string ShoppingListItemId { get => ConstantShoppingListItemId; }
        protected string ShoppingListValueItemId { get => ConstantShoppingListValueItemId; }
        protected string ShoppingListDravanorValueItemId { get => ConstantShoppingListDravanorValueItemId; }
        protected string ShoppingListValueYesssItemId { get => ConstantShoppingListValueYesssItemId; }
        protected string OrderOnlineItemId { get => ConstantOrderOnlineItemId; }
        protected string ShoppingListExportCsvItemId { get => ConstantShoppingListExportCsvItemId; }
        protected string OrderWithDravanorItemId { get => ConstantOrderWithDravanorItemId; }
        protected string OrderWithYesssItemId { get => ConstantOrderWithYesssItemId; }

        /// <summary>
        /// Maps notification refusal to the item id "disable".
        /// </summary>
        protected string NotificationsRefusalItemId { get => ConstantDisableItemId; }

        /// <summary>
        /// Ids for the project home entries; they match the App Center project-home event strings.
        /// </summary>
        protected string InventoryItemId { get => ConstantInventoryItemId; }
        protected string DistributionBoardItemId { get => ConstantDistributionBoardItemId; }
        protected string LabelConfiguratorItemId { get => ConstantLabelConfiguratorItemId; }
        protected string MultiUserItemId { get => ConstantMultiUserItemId; }

        /// <summary>
        /// Ids for the trainings, news, norms and documentation entries.
        /// </summary>
        protected string TrainingsItemId { get => ConstantTrainingsItemId; }
        protected string NewsItemId { get => ConstantNewsItemId; }
        protected string NormsItemId { get => ConstantNormsItemId; }
        protected string DocumentationItemId { get => ConstantDocumentationItemId; }

        /// <summary>
        /// Creation and import ids for ZPlan projects; they match the App Center ZPlan event names
        /// exactly, including the mixed casing.
        /// </summary>
        protected string ZplanProjectCreationItemId { get => ConstantZplanProjectCreationItemId; }
        protected string ZplanProjectValidationItemId { get => ConstantZplanProjectValidationItemId; }

        /// <summary>
        /// Mixed-case id that matches the App Center meter-board event name character for
        /// character.
        /// </summary>
        protected string ProjectsWithMeterBoardItemId { get => ConstantProjectsWithMeterBoardItemId; }
    }
}
