/*
 * Sends every analytics call to the two injected services, appCenterAnalyticsService and
 * firebaseAnalyticsService, which are held in one array. SetUserId and SetUserProperty are
 * forwarded as they are. Every Track method, and AddUserPropertiesAndCreatelbumEvent, goes through
 * a private helper that first re-sends the user id and three user properties read from the options
 * service and then forwards the event with its arguments unchanged. Because those values are read
 * again before each event, a change of signed-in user or culture reaches each service with the
 * next event.
 */
using System.Collections.Generic;
using RenroFen.Extensions;

namespace RenroFen.Services.Implementation.Analytics
{
	public class DefaultAnalyticsService : IAnalyticsService
	{
		#region Constants

		/// <summary>
		/// Sent in place of any user id or property that resolves to null, e.g. as the user id when
		/// there is no authenticated profile.
		/// </summary>
		private const string ConstantDefaultValue = "Unknown";
		/// <summary>
		/// Keys for the application culture, the data package culture and the environment name,
		/// passed to each inner service as they stand.
		/// </summary>
		private const string ConstantAppLanguageKey = "app_language";
		private const string ConstantDataPackageLanguageKey = "data_package_language";
		private const string ConstantEnvironmentKey = "environment";

		#endregion

		#region IAnalyticsService implementation

		/// <summary>
		/// Both services are stored as IAnalyticsService so one loop serves them; the options
		/// service is kept only for building user properties.
		/// </summary>
		public DefaultAnalyticsService(IAppCenterAnalyticsService appCenterAnalyticsService, IFirebaseAnalyticsService firebaseAnalyticsService, IOptionService optionsService)
		{
			_analyticsServices = new IAnalyticsService[] { appCenterAnalyticsService, firebaseAnalyticsService };
			_optionsService = optionsService;
		}

		/// <summary>
		/// Forwarded without the user-property step, so an id set here is replaced by the one read
		/// from the options service at the next tracked event.
		/// </summary>
		public void SetUserId(string userId)
		{
			_analyticsServices.ForEach(x => x.SetUserId(userId));
		}

		/// <summary>
		/// A value set here under app_language, data_package_language or environment is overwritten
		/// at the next tracked event; other keys are left as set.
		/// </summary>
		public void SetUserProperty(string name, string value)
		{
			_analyticsServices.ForEach(x => x.SetUserProperty(name, value));
		}

		/// <summary>
		/// Properties may be null, the default, and reach each inner service unchanged after its
		/// user properties are refreshed.
		/// </summary>
		public void TrackEvent(string name, Dictionary<string, string> properties = null)
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndTrackEvent(x, name, properties));
		}

		/// <summary>
		/// This and the methods below share one pattern: for each inner service, refresh the user
		/// properties, then call the matching method on that service.
		/// </summary>
		public void TrackSelectTabEvent(string name)
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndTrackSelectTabEvent(x, name));
		}
		public void TrackProjectCreationEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndTrackProjectCreationEvent(x));
		}
		public void TrackCreateAccountLoginEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndCreateAccountLoginEvent(x));
		}

		public void TrackAgreeToGdprEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndAgreeToGdprEvent(x));
		}

		/// <summary>
		/// Ends in the inner services' TrackCreateAlbumEvent, the same call that the public
		/// TrackCreateAlbumEvent makes.
		/// </summary>
		public void AddUserPropertiesAndCreatelbumEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndCreatelbumEvent(x));
		}
		public void TrackLoginSuccesfullEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndLoginSuccesfullEvent(x));
		}

		public void TrackShoppingListEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndShoppingListEvent(x));
		}

		public void TrackOrderOnlineEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndOrderOnlineEvent(x));
		}
		/// <summary>
		/// Value and currency pass through untouched to each inner service's two-argument overload.
		/// </summary>
		public void TrackOrderOnlineEvent(double shoppingListValue, string currency)
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndOrderOnlineEvent(x, shoppingListValue, currency));
		}

		public void TrackShoppingListExportToCsvEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndShoppingListExportToCsvEvent(x));
		}
		public void TrackOrderWithDravanorEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndOrderWithDravanorEvent(x));
		}
		/// <summary>
		/// Same pass-through of value and currency as the online order overload above.
		/// </summary>
		public void TrackOrderWithDravanorEvent(double shoppingListValue, string currency)
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndOrderWithDravanorEvent(x, shoppingListValue, currency));
		}

		/// <summary>
		/// Goes through the Telrolix-named helper, which calls TrackOrderWithYesssEvent on each
		/// inner service.
		/// </summary>
		public void TrackOrderWithYesssEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndOrderWithTelrolixEvent(x));
		}
		/// <summary>
		/// Passed as a method group instead of a lambda; the behaviour is the same as in the
		/// lambda-based methods.
		/// </summary>
		public void TrackNotificationsRefusalEvent()
		{
			_analyticsServices.ForEach(
				AddUserPropertiesAndNotificationsRefusalEvent);
		}

		/// <summary>
		/// The project home, shared, trainings banner, news, norms and documentation methods all
		/// take no arguments and forward in the same way.
		/// </summary>
		public void TrackProjectHomeInventoryEvent()
		{
			_analyticsServices.ForEach(AddUserPropertiesAndProjectHomeInventoryEvent);
		}

		public void TrackProjectHomeDistributionBoardEvent()
		{
			_analyticsServices.ForEach(
				AddUserPropertiesAndProjectHomeDistributionBoardEvent);
		}

		public void TrackProjectHomeLabelsEvent()
		{
			_analyticsServices.ForEach(
				AddUserPropertiesAndProjectHomeLabelsEvent);
		}

		public void TrackProjectSharedEvent()
		{
			_analyticsServices.ForEach(AddUserPropertiesAndProjectSharedEvent);
		}

		public void TrackTrainingsBannerEvent()
		{
			_analyticsServices.ForEach(AddUserPropertiesAndTrainingsBannerEvent);
		}

		public void TrackNewsEvent()
		{
			_analyticsServices.ForEach(AddUserPropertiesAndNewsEvent);
		}

		public void TrackNormsEvent()
		{
			_analyticsServices.ForEach(AddUserPropertiesAndNormsEvent);
		}
		public void TrackDocumentationEvent()
		{
			_analyticsServices.ForEach(AddUserPropertiesAndDocumentationEvent);
		}

		/// <summary>
		/// Two-argument form; goes through the Telrolix-named overload, which passes value and
		/// currency on to each inner service.
		/// </summary>
		public void TrackOrderWithYesssEvent(double shoppingListValue, string currency)
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndOrderWithTelrolixEvent(x, shoppingListValue, currency));
		}

		/// <summary>
		/// The category, labeling, search, album, photo, Zplan and meter board methods below follow
		/// the same refresh-then-forward steps.
		/// </summary>
		public void TrackAddProductToProjectCategoryEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndAddProductToProjectCategoryEvent(x));
		}

		public void TrackGenerateDocumentsLabelingEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndGenerateDocumentsLabelingEvent(x));
		}

		public void TrackSearchProjectEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndSearchProjectEvent(x));
		}

		public void TrackSearchProductEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndSearchProductEvent(x));
		}

		public void TrackCreateAlbumEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndCreateAlbumEvent(x));
		}

		public void TrackAddPhotoInAlbumEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndAddPhotoInAlbumEvent(x));
		}
		
		/// <summary>
		/// Ends in the inner service's TrackOpenZplanEvent once the user properties are set.
		/// </summary>
		public void TrackOpenZplanEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndOpenZplanEvent(x));
		}

		public void TrackValidateZplanEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndValidateZplanEvent(x));
		}

		public void TrackProjectWithMeterBoardEvent()
		{
			_analyticsServices.ForEach(x => AddUserPropertiesAndProjectWithMeterBoardEvent(x));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Helpers: each works on one inner service, running AddUserProperties before the event so
		/// the event goes out after the current user id and properties are set.
		/// </summary>
		private void AddUserPropertiesAndTrackEvent(IAnalyticsService analyticsService, string name, Dictionary<string, string> properties = null)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackEvent(name, properties);
		}

		private void AddUserPropertiesAndTrackSelectTabEvent(IAnalyticsService analyticsService, string name)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackSelectTabEvent(name);
		}
		private void AddUserPropertiesAndTrackProjectCreationEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackProjectCreationEvent();
		}
		private void AddUserPropertiesAndCreateAccountLoginEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackCreateAccountLoginEvent();
		}
		private void AddUserPropertiesAndAgreeToGdprEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackAgreeToGdprEvent();
		}
		/// <summary>
		/// Makes the same inner call as AddUserPropertiesAndCreateAlbumEvent below; the two differ
		/// only in which public method uses them.
		/// </summary>
		private void AddUserPropertiesAndCreatelbumEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackCreateAlbumEvent();
		}
		private void AddUserPropertiesAndAddPhotoInAlbumEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackAddPhotoInAlbumEvent();
		}
		private void AddUserPropertiesAndCreateAlbumEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);
			analyticsService.TrackCreateAlbumEvent();
		}
		private void AddUserPropertiesAndAddProductToProjectCategoryEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);
			analyticsService.TrackAddProductToProjectCategoryEvent();
		}
		private void AddUserPropertiesAndGenerateDocumentsLabelingEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);
			analyticsService.TrackGenerateDocumentsLabelingEvent();
		}
		private void AddUserPropertiesAndSearchProjectEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);
			analyticsService.TrackSearchProjectEvent();
		}
		private void AddUserPropertiesAndSearchProductEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);
			analyticsService.TrackSearchProductEvent();
		}
		private void AddUserPropertiesAndLoginSuccesfullEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackLoginSuccesfullEvent();
		}

		private void AddUserPropertiesAndShoppingListEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackShoppingListEvent();
		}
		/// <summary>
		/// Overload used by the two-argument TrackOrderOnlineEvent; the parameterless one below
		/// serves the other.
		/// </summary>
		private void AddUserPropertiesAndOrderOnlineEvent(IAnalyticsService analyticsService, double shoppingListValue, string currency)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackOrderOnlineEvent(shoppingListValue, currency);
		}
		private void AddUserPropertiesAndOrderOnlineEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackOrderOnlineEvent();
		}
		private void AddUserPropertiesAndShoppingListExportToCsvEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackShoppingListExportToCsvEvent();
		}
		private void AddUserPropertiesAndOrderWithDravanorEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackOrderWithDravanorEvent();
		}

		private void AddUserPropertiesAndOrderWithDravanorEvent(IAnalyticsService analyticsService, double shoppingListValue, string currency)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackOrderWithDravanorEvent(shoppingListValue, currency);
		}

		/// <summary>
		/// Calls the inner TrackOrderWithYesssEvent; used by the parameterless public
		/// TrackOrderWithYesssEvent.
		/// </summary>
		private void AddUserPropertiesAndOrderWithTelrolixEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackOrderWithYesssEvent();
		}

		private void AddUserPropertiesAndNotificationsRefusalEvent(
			IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackNotificationsRefusalEvent();
		}

		private void AddUserPropertiesAndProjectHomeInventoryEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackProjectHomeInventoryEvent();
		}

		private void AddUserPropertiesAndProjectHomeDistributionBoardEvent(
			IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackProjectHomeDistributionBoardEvent();
		}
		private void AddUserPropertiesAndProjectHomeLabelsEvent(
			IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackProjectHomeLabelsEvent();
		}

		private void AddUserPropertiesAndProjectSharedEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackProjectSharedEvent();
		}

		private void AddUserPropertiesAndTrainingsBannerEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackTrainingsBannerEvent();
		}
		
		private void AddUserPropertiesAndNewsEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackNewsEvent();
		}

		private void AddUserPropertiesAndNormsEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackNormsEvent();
		}

		private void AddUserPropertiesAndDocumentationEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackDocumentationEvent();
		}

		/// <summary>
		/// Used by the two-argument public TrackOrderWithYesssEvent; value and currency go on
		/// unchanged.
		/// </summary>
		private void AddUserPropertiesAndOrderWithTelrolixEvent(IAnalyticsService analyticsService, double shoppingListValue, string currency)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackOrderWithYesssEvent(shoppingListValue, currency);
		}

		private void AddUserPropertiesAndOpenZplanEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackOpenZplanEvent();
		}

		private void AddUserPropertiesAndValidateZplanEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackValidateZplanEvent();
		}

		/// <summary>
		/// Last helper; like the others it adds nothing to the event beyond the refreshed user
		/// properties.
		/// </summary>
		private void AddUserPropertiesAndProjectWithMeterBoardEvent(IAnalyticsService analyticsService)
		{
			AddUserProperties(analyticsService);

			analyticsService.TrackProjectWithMeterBoardEvent();
		}
		
		#region User properties

		/// <summary>
		/// Reads the user id and three properties from the options service and sets them on the one
		/// service passed in, not on the whole array.
		/// </summary>
		private void AddUserProperties(IAnalyticsService analyticsService)
		{
			try
			{
				// SetUserId
				var userId = _optionsService?.AuthenticatedUserProfile?.IdUserMyBraroren ?? ConstantDefaultValue;

				// SetUserProperty
				var appCulture = _optionsService?.ApplicationCultureInfo.LanguageCulture ?? ConstantDefaultValue;
				// As on the lines above, ?. and ?? turn a null options service or null value into
				// ConstantDefaultValue; e.g. with no AuthenticatedUserProfile the user id sent is
				// the default.
				var environmentName = _optionsService?.EnvironmentName ?? ConstantDefaultValue;
				// The data package culture comes from DataCultureInfo, not ApplicationCultureInfo,
				// and is sent under data_package_language.
				var languageCulture = _optionsService?.DataCultureInfo.LanguageCulture ?? ConstantDefaultValue;

				// The user id is set first; if a later property call throws, what was already set
				// stays in place.
				analyticsService.SetUserId(userId);

				analyticsService.SetUserProperty(ConstantAppLanguageKey, appCulture);
				analyticsService.SetUserProperty(ConstantDataPackageLanguageKey, languageCulture);
				analyticsService.SetUserProperty(ConstantEnvironmentKey, environmentName);
			}
			catch (System.Exception exception)
			{
				// Logged and not rethrown, so a failure while setting user properties does not
				// stop the calling helper from sending its event.
				Logger.AddError(exception);
			}
		}

		#endregion

		#endregion

		#region Fields

		/// <summary>
		/// Set once in the constructor; every public method loops over it.
		/// </summary>
		private readonly IAnalyticsService[] _analyticsServices;
		/// <summary>
		/// Read only in AddUserProperties, where null-conditional reads turn a null service into
		/// default values.
		/// </summary>
		private readonly IOptionService _optionsService;

		#endregion
	}
}
