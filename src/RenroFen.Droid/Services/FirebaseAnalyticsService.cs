/*
 * Turns app actions into Firebase Analytics events on Android, using one FirebaseAnalytics
 * instance obtained when the service is built. Most public Track methods are one-line wrappers
 * that pick a content type, category and item id from members inherited from
 * BaseFirebaseAnalyticsService and pass them to TrackGenericEvent, which logs them as
 * "select_content". The order methods that take an amount go through TrackEcommercePurchaseEvent
 * instead. TrackEvent, TrackSelectTabEvent and TrackLoginSuccesfullEvent build their own bundles.
 * User id, user properties and the collection switch are forwarded directly to the same instance.
 */
using Android.OS;
using Firebase.Analytics;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.Services.Implementation.Analytics;
using System.Collections.Generic;

namespace RenroFen.Droid.Services
{
    /// <summary>
    /// Sends app events to Firebase Analytics, mostly as "select_content" with content_type,
    /// item_category and item_id; purchases are sent as "ecommerce_purchase".
    /// </summary>
    public class FirebaseAnalyticsService : BaseFirebaseAnalyticsService, IFirebaseAnalyticsService
    {
        /// <summary>
        /// Readonly and assigned only in the constructor, so every call made during the service's
        /// lifetime goes to the same instance.
        /// </summary>
        private readonly FirebaseAnalytics _firebaseAnalytics;

        public FirebaseAnalyticsService(IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity)
        {
            // The instance is taken from the activity at the top when the service is constructed.
            _firebaseAnalytics = FirebaseAnalytics.GetInstance(mvxAndroidCurrentTopActivity.Activity);
        }

        public void SetUserId(string userId)
        {
            // The null-conditional call skips the update when the instance is null;
            // SetUserProperty does the same, while the Track methods call the instance without
            // that check.
            _firebaseAnalytics?.SetUserId(userId);
        }

        public void SetUserProperty(string name, string value)
        {
            _firebaseAnalytics?.SetUserProperty(name, value);
        }

        /// <summary>
        /// Logs an event with any name, copying each dictionary pair into the bundle as a string
        /// parameter under the same key.
        /// </summary>
        public void TrackEvent(string name, Dictionary<string, string> properties = null)
        {
            // A null properties dictionary still logs the event, with an empty bundle.
            var androidProperties = new Bundle();
            if (properties != null)
            {
                // ForEach comes from RenroFen.Extensions and runs once per pair; because
                // dictionary keys are unique, no bundle key is written twice.
                properties.ForEach(pair =>
                {
                    androidProperties.PutString(pair.Key, pair.Value);
                });
            }

            _firebaseAnalytics.LogEvent(name, androidProperties);
        }

        public void TrackSelectTabEvent(string name)
        {
            // Empty or null tab names are dropped without logging anything.
            if (!string.IsNullOrEmpty(name))
            {
                var bundle = new Bundle();

                // Uses the same three parameter names as TrackGenericEvent, with the tab name as
                // item_id, so tab selections are logged in the same shape as button taps and are
                // told apart only by TabContentType.
                bundle.PutString("content_type", TabContentType);
                bundle.PutString("item_category", GeneralCategory);
                bundle.PutString("item_id", name);

                _firebaseAnalytics.LogEvent("select_content", bundle);
            }
        }

        public void SetIsDataCollectionEnabled(bool isDataCollectionEnabled)
        {
            // The flag is passed straight through; it does not change what the Track methods
            // build, only whether Firebase collects what they log.
            _firebaseAnalytics.SetAnalyticsCollectionEnabled(isDataCollectionEnabled);
        }

        public void TrackProjectCreationEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectCategory, ProjectCreationItemId);
        }

        public void TrackCreateAccountLoginEvent()
        {
            TrackGenericEvent(AuthenticationContentType, LoginCategory, CreateAccountOrLoginItemId);
        }

        public void TrackAgreeToGdprEvent()
        {
            TrackGenericEvent(ButtonContentType, GdprCategory, AgreeItemId);
        }

        public void TrackSearchProjectEvent()
        {
            // Uses AuthenticationContentType as its content type, as the login event does, while
            // TrackSearchProductEvent uses ButtonContentType.
            TrackGenericEvent(AuthenticationContentType, ProjectsCategory, SearchProjectItemId);
        }

        public void TrackCreateAlbumEvent()
        {
            TrackGenericEvent(ButtonContentType, ShowroomCategory, CreateAlbumItemId);
        }

        public void TrackAddPhotoInAlbumEvent()
        {
            TrackGenericEvent(ButtonContentType, ShowroomCategory, AddPhotoInAlbumItemId);
        }

        public void TrackSearchProductEvent()
        {
            TrackGenericEvent(ButtonContentType, CatalogueCategory, SearchProductItemId);
        }

        public void TrackAddProductToProjectCategoryEvent()
        {
            TrackGenericEvent(ButtonContentType, CatalogueCategory, AddProductToProjectItemId);
        }

        public void TrackGenerateDocumentsLabelingEvent()
        {
            // Sends the same parameters as TrackCreateAccountLoginEvent, so the two cannot be told
            // apart in the data.
            TrackGenericEvent(AuthenticationContentType, LoginCategory, CreateAccountOrLoginItemId);
        }

        public void TrackLoginSuccesfullEvent()
        {
            var bundle = new Bundle();

            // Logs "login" rather than "select_content" and puts AuthenticationContentType under
            // item_category, with a success parameter; no content_type or item_id is sent.
            bundle.PutString("item_category", AuthenticationContentType);
            bundle.PutString("success", ConstantSuccessStatusParameter);

            _firebaseAnalytics.LogEvent("login", bundle);
        }

        public void TrackShoppingListEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectsCategory, ShoppingListItemId);
        }

        public void TrackOrderOnlineEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectsCategory, OrderOnlineItemId);
        }

        /// <summary>
        /// The overload taking a value logs a purchase with an amount, while the overload without
        /// one logs a button tap.
        /// </summary>
        public void TrackOrderOnlineEvent(double shoppingListValue, string currency)
        {
            // For example, TrackOrderOnlineEvent(120.5, "EUR") logs "ecommerce_purchase" with
            // item_category ProjectsCategory, item_id ShoppingListValueItemId, value 120.5 and
            // currency "EUR".
            TrackEcommercePurchaseEvent(shoppingListValue, currency, ShoppingListValueItemId);
        }

        public void TrackShoppingListExportToCsvEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectsCategory, ShoppingListExportCsvItemId);
        }

        public void TrackOrderWithDravanorEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectsCategory, OrderWithDravanorItemId);
        }

        public void TrackOrderWithDravanorEvent(double shoppingListValue, string currency)
        {
            // Only item_id differs between the three purchase overloads, so it alone tells online,
            // Dravanor and Yesss orders apart.
            TrackEcommercePurchaseEvent(shoppingListValue, currency, ShoppingListDravanorValueItemId);
        }

        public void TrackOrderWithYesssEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectsCategory, OrderWithYesssItemId);
        }

        public void TrackNotificationsRefusalEvent()
        {
            TrackGenericEvent(ButtonContentType, NotificationsCategory, NotificationsRefusalItemId);
        }

        public void TrackProjectHomeInventoryEvent()
        {
            // Project home events use ProjectCategory, while shopping list, order and Zplan events
            // use ProjectsCategory, so the two groups are logged under separate category members.
            TrackGenericEvent(ButtonContentType, ProjectCategory, InventoryItemId);
        }

        public void TrackProjectHomeDistributionBoardEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectCategory, DistributionBoardItemId);
        }

        public void TrackProjectHomeLabelsEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectCategory, LabelConfiguratorItemId);
        }

        public void TrackProjectSharedEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectCategory,MultiUserItemId);
        }

        public void TrackTrainingsBannerEvent()
        {
            // The webview entries share WebviewsCategory and differ only by item_id.
            TrackGenericEvent(ButtonContentType, WebviewsCategory, TrainingsItemId);
        }

        public void TrackNewsEvent()
        {
            TrackGenericEvent(ButtonContentType, WebviewsCategory, NewsItemId);
        }

        public void TrackNormsEvent()
        {
            TrackGenericEvent(ButtonContentType, WebviewsCategory, NormsItemId);
        }

        public void TrackDocumentationEvent()
        {
            TrackGenericEvent(ButtonContentType, WebviewsCategory, DocumentationItemId);
        }

        public void TrackOpenZplanEvent()
        {
            // Opening and validating a Zplan are both logged under ProjectsCategory, each with its
            // own item id.
            TrackGenericEvent(ButtonContentType, ProjectsCategory,ZplanProjectCreationItemId);
        }
        public void TrackValidateZplanEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectsCategory,ZplanProjectValidationItemId);
        }

        public void TrackProjectWithMeterBoardEvent()
        {
            TrackGenericEvent(ButtonContentType, ProjectsCategory, ProjectsWithMeterBoardItemId);
        }

        public void TrackOrderWithYesssEvent(double shoppingListValue, string currency)
        {
            TrackEcommercePurchaseEvent(shoppingListValue, currency, ShoppingListValueYesssItemId);
        }

        /// <summary>
        /// Shared by most Track methods. The arguments fill content_type, item_category and item_id
        /// in that order, so swapping two of them would log, for example, a category as a content
        /// type without raising any error.
        /// </summary>
        private void TrackGenericEvent(string contentType, string itemCategory, string itemId)
        {
            var bundle = new Bundle();

            bundle.PutString("content_type", contentType);
            bundle.PutString("item_category", itemCategory);
            bundle.PutString("item_id", itemId);

            _firebaseAnalytics.LogEvent("select_content", bundle);
        }

        private void TrackEcommercePurchaseEvent(double shoppingListValue, string currency, string itemId)
        {
            var bundle = new Bundle();

            // item_category is fixed to ProjectsCategory whatever the caller, so purchases are
            // grouped only by item_id.
            bundle.PutString("item_category", ProjectsCategory);
            bundle.PutString("item_id", itemId);
            // Value is stored as a double and currency as a string; both are passed through
            // unchecked.
            bundle.PutDouble("value", shoppingListValue);
            bundle.PutString("currency", currency);

            // Purchases use the event name "ecommerce_purchase" instead of "select_content", which
            // keeps them apart from the button-tap events.
            _firebaseAnalytics.LogEvent("ecommerce_purchase", bundle);
        }
    }
}
