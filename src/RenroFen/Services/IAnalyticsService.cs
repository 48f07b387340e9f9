/*
 * Contract for analytics reporting: user id and user properties, a generic TrackEvent with
 * optional string properties, and one method per tracked action such as tab selection, project
 * creation, shopping list export and ordering. Order events come in pairs, with and without the
 * shopping-list value and currency. Event and screen names are exposed as default interface
 * members, so implementers get them without writing them.
 */
using System.Collections.Generic;
using RenroFen.Models;

namespace RenroFen.Services
{
    public interface IAnalyticsService
    {
        void SetUserId(string userId);

        void SetUserProperty(string name, string value);

        void TrackEvent(string name, Dictionary<string, string> properties = null);

        void TrackSelectTabEvent(string name);

        void TrackProjectCreationEvent();

        void TrackCreateAccountLoginEvent();

        void TrackAgreeToGdprEvent();

        void TrackLoginSuccesfullEvent();

        void TrackGenerateDocumentsLabelingEvent();

        void TrackSearchProjectEvent();

        void TrackSearchProductEvent();

        void TrackCreateAlbumEvent();

        void TrackAddPhotoInAlbumEvent();

        void TrackAddProductToProjectCategoryEvent();

        void TrackShoppingListEvent();

        void TrackOrderOnlineEvent(double shoppingListValue, string currency);

        void TrackOrderOnlineEvent();

        void TrackShoppingListExportToCsvEvent();

        void TrackOrderWithDravanorEvent();

        void TrackOrderWithDravanorEvent(double shoppingListValue, string currency);

        void TrackOrderWithYesssEvent(double shoppingListValue, string currency);

        void TrackOrderWithYesssEvent();

        void TrackNotificationsRefusalEvent();

        void TrackProjectHomeInventoryEvent();

        void TrackProjectHomeDistributionBoardEvent();

        void TrackProjectHomeLabelsEvent();

        void TrackProjectSharedEvent();

        void TrackTrainingsBannerEvent();

        void TrackNewsEvent();

        void TrackNormsEvent();

        void TrackDocumentationEvent();

        void TrackOpenZplanEvent();

        void TrackValidateZplanEvent();

        void TrackProjectWithMeterBoardEvent();

        /// <summary>
        /// Names of the events that view models track through TrackEvent.
        /// </summary>
        string PlateTextureSelectionKey => "plate_texture_selection";

        /// <summary>
        /// A new AnalyticsScreenNames is created on each access.
        /// </summary>
        AnalyticsScreenNames ScreenNames => new AnalyticsScreenNames();

        /// <summary>
        /// Holder of screen-name strings passed as event names.
        /// </summary>
        public class AnalyticsScreenNames
        {
            public string SpecializedCircuitDetails => "specialized_circuit_details";
        }
    }
}
