/*
 * Sends named usage events to App Center Analytics and attaches a set of shared properties to
 * every event. SetUserId and SetUserProperty fill one dictionary for the whole instance, and
 * TrackEvent copies it on each call, so a value appears only on events tracked after it was set on
 * the same instance. Each parameterless Track method sends one fixed event name with no extra
 * properties. The overloads that take an amount and a currency put both into the event name itself
 * rather than sending them as properties. Several methods send the same name string, so App Center
 * receives identical events from them.
 */
#region Using Directives

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Microsoft.AppCenter.Analytics;

using MvvmCross;

using RenroFen.Extensions;

#endregion

namespace RenroFen.Services.Implementation.Analytics
{
    public class AppCenterAnalyticsService : IAppCenterAnalyticsService, IAnalyticsService
    {
        /// <summary>
        /// Key under which SetUserId stores the id among the shared properties; calling
        /// SetUserProperty with this same name overwrites it as well.
        /// </summary>
        private const string ConstantUserIdKey = "user_id";
        /// <summary>
        /// Appended by TrackSelectTabEvent: a tab name of "home" is sent as the event "home_tab".
        /// </summary>
        private const string ConstantSuffixTab = "_tab";

        private const string ConstantProjectCreation = "project_creation";
        private const string ConstantCreateAccountLogin = "create_account_or_login";
        /// <summary>
        /// Same text as ConstanAgree, so AddUserPropertiesAndAgreeToGdprEvent and
        /// TrackAgreeToGdprEvent send identical events.
        /// </summary>
        private const string ConstantAgreeToGdpr = "agree";
        private const string ConstantPrintLabels = "print_labels";
        private const string ConstantSearchProject = "search_project";
        private const string ConstantSearchProduct = "search_product";
        private const string ConstanAgree = "agree";
        private const string ConstantAddProductToProject = "add_product_to_project";
        private const string ConstantCreateAlbum = "create_album";
        private const string ConstantAddPhotoInAlbum = "add_photo_in_album";
        private const string ConstantShoppingList = "shopping_list";
        /// <summary>
        /// Suffixes for the value-based order overloads; the amount and currency are placed in
        /// front of them to form the event name.
        /// </summary>
        private const string ConstantShoppingListValue = "shoppinglist_value";
        private const string ConstantShoppingListDravanorValue = "shoppinglist_value_dravanor";
        private const string ConstantShoppingListYesssValue = "shoppinglist_value_yesss";
        private const string ConstantOrderOnline = "order_online";
        private const string ConstantShoppingListExportCsv = "shopping_list_CSV";
        private const string ConstantOrderWithDravanor = "order_online_Dravanor";
        private const string ConstantOrderWithYesss = "order_online_Yesss";
        private const string ConstantNotificationsRefusal = "disable";
        private const string ConstantInventoryEvent = "inventory";
        private const string ConstantDistributionBoardEvent = "distribution_board";
        private const string ConstantLabelConfiguratorEvent = "label_configurator";
        private const string ConstantMultiUserEvent = "multiuser";
        private const string ConstantTrainingsEvent = "trainings";
        private const string ConstantNewsEvent = "news";
        private const string ConstantNormsEvent = "norms";
        private const string ConstantDocumentationEvent = "documentation";

        private const string ConstantZplanProjectCreationEvent = "ZPlan_projects_creation";
        private const string ConstantZplanProjectValidationEvent = "ZPlan_projects_import";

        private const string ConstantProjectsWithMeterBoardEvent = "projects_with_Meterboard";

        /// <summary>
        /// Properties merged into every tracked event. Keys are case-sensitive and the last value
        /// set for a key wins; no method here removes an entry, so a property stays for the life of
        /// the instance.
        /// </summary>
        private readonly Dictionary<string, string> _sharedProperties;

        public AppCenterAnalyticsService()
        {
            _sharedProperties = new Dictionary<string, string>();
        }

        public void SetUserId(string userId)
        {
            // Replaces any earlier id; a null userId is stored as a null value under the key
            // rather than removing it.
            _sharedProperties[ConstantUserIdKey] = userId;
        }

        public void SetUserProperty(string name, string value)
        {
            // Any name is accepted, including "user_id", which replaces the id set by SetUserId.
            _sharedProperties[name] = value;
        }

        /// <summary>
        /// Builds a fresh property set for each call: the shared properties first, then the
        /// caller's properties written on top.
        /// </summary>
        public void TrackEvent(string name, Dictionary<string, string> properties = null)
        {
            // Working on a copy keeps per-event properties out of _sharedProperties and therefore
            // out of later events.
            Dictionary<string, string> appCenterProperties = new Dictionary<string, string>(_sharedProperties);
            if(properties != null)
            {
                // Writing through the indexer lets a caller's value replace a shared one with the
                // same key; for example, passing user_id overrides the stored id for this event
                // only.
                properties.ForEach(pair => appCenterProperties[pair.Key] = pair.Value);
            }

            // Fully qualified because inside this namespace the bare name Analytics would bind to
            // the RenroFen.Services.Implementation.Analytics namespace rather than the App Center
            // class.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, appCenterProperties);
        }

        public void TrackProjectCreationEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantProjectCreation);
        }

        public void TrackCreateAccountLoginEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantCreateAccountLogin);
        }

        /// <summary>
        /// Sends the same "agree" event as TrackAgreeToGdprEvent; the method sets no user
        /// properties itself.
        /// </summary>
        public void AddUserPropertiesAndAgreeToGdprEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantAgreeToGdpr);
        }

        public void TrackGenerateDocumentsLabelingEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantPrintLabels);
        }

        public void TrackSearchProjectEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantSearchProject);
        }

        public void TrackAgreeToGdprEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstanAgree);
        }

        public void TrackSearchProductEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantSearchProduct);
        }

        public void TrackAddProductToProjectEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantAddProductToProject);
        }

        public void TrackCreateAlbumEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantCreateAlbum);
        }

        public void TrackAddPhotoInAlbumEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantAddPhotoInAlbum);
        }

        /// <summary>
        /// Sends the same event as TrackAddProductToProjectEvent, so App Center cannot tell the two
        /// calls apart.
        /// </summary>
        public void TrackAddProductToProjectCategoryEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantAddProductToProject);
        }

        public void TrackShoppingListEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantShoppingList);
        }

        public void TrackOrderOnlineEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantOrderOnline);
        }

        /// <summary>
        /// The amount becomes part of the event name: 12.5 with "EUR" gives
        /// "12.5EURshoppinglist_value". double.ToString uses the current culture, so the same
        /// amount can read "12,5" on another device, and every distinct amount produces a separate
        /// event name.
        /// </summary>
        public void TrackOrderOnlineEvent(double shoppingListValue, string currency)
        {
            TrackEvent(shoppingListValue.ToString() + currency + AppCenterAnalyticsService.ConstantShoppingListValue);
        }

        public void TrackShoppingListExportToCsvEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantShoppingListExportCsv);
        }

        public void TrackOrderWithDravanorEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantOrderWithDravanor);
        }

        /// <summary>
        /// Same naming scheme with the dravanor suffix; for example, 40 with "EUR" gives
        /// "40EURshoppinglist_value_dravanor".
        /// </summary>
        public void TrackOrderWithDravanorEvent(double shoppingListValue, string currency)
        {
            TrackEvent(shoppingListValue.ToString() + currency + AppCenterAnalyticsService.ConstantShoppingListDravanorValue);
        }

        public void TrackOrderWithYesssEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantOrderWithYesss);
        }

        public void TrackNotificationsRefusalEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantNotificationsRefusal);
        }

        public void TrackProjectHomeInventoryEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantInventoryEvent);
        }

        public void TrackProjectHomeDistributionBoardEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantDistributionBoardEvent);
        }

        public void TrackProjectHomeLabelsEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantLabelConfiguratorEvent);
        }

        public void TrackProjectSharedEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantMultiUserEvent);
        }

        public void TrackTrainingsBannerEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantTrainingsEvent);
        }

        public void TrackNewsEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantNewsEvent);
        }

        public void TrackNormsEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantNormsEvent);
        }

        public void TrackDocumentationEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantDocumentationEvent);
        }

        public void TrackOpenZplanEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantZplanProjectCreationEvent);
        }

        public void TrackValidateZplanEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantZplanProjectValidationEvent);
        }

        public void TrackProjectWithMeterBoardEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantProjectsWithMeterBoardEvent);
        }

        /// <summary>
        /// Same naming scheme as the other value overloads, ending in the yesss suffix.
        /// </summary>
        public void TrackOrderWithYesssEvent(double shoppingListValue, string currency)
        {
            TrackEvent(shoppingListValue.ToString() + currency + AppCenterAnalyticsService.ConstantShoppingListYesssValue);
        }

        /// <summary>
        /// Sends create_account_or_login, the same event as TrackCreateAccountLoginEvent.
        /// </summary>
        public void TrackLoginSuccesfullEvent()
        {
            TrackEvent(AppCenterAnalyticsService.ConstantCreateAccountLogin);
        }

        /// <summary>
        /// A null name concatenates as an empty string, giving just "_tab".
        /// </summary>
        public void TrackSelectTabEvent(string name)
        {
            TrackEvent(name + AppCenterAnalyticsService.ConstantSuffixTab);
        }

        /// <summary>
        /// Calls to this method are removed at compile time unless DEBUG is defined. It writes the
        /// event name, then each property as [key=value], to the debug output.
        /// </summary>
        [Conditional("DEBUG")]
        void DebugOnly_PrintOutEventToConsole(string name, Dictionary<string, string> appCenterProperties)
        {
            StringBuilder debugMessage = new StringBuilder("[Custom AppCenterAnalytics]: " + name + ": ");

            foreach(KeyValuePair<string, string> appCenterProperty in appCenterProperties)
            {
                debugMessage.Append("[" + appCenterProperty.Key + "=" + appCenterProperty.Value + "], ");
            }
            System.Diagnostics.Debug.WriteLine(debugMessage);
        }
    }
}
