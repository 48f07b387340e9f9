using System;

namespace Java.Interop {
	internal class __TypeRegistrations {

		static string[] package_com_batch_android_mappings;
		public static void RegisterPackages ()
		{
			// Only Java names under the "com/batch/android" prefix are routed to this lookup; the
			// converter at index 0 belongs to the package at index 0, so the two arrays must stay
			// the same length and order.
			TypeManager.RegisterPackages (new []{ "com/batch/android" },
					new Converter <string, Type> [] {
						lookup_com_batch_android_package,
					});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			// Entries are "javaName:managedName" pairs, such as
			// "com/batch/android/Batch$Push:MiveVik.Android.Batch/Push"; nested Java classes use
			// '$' and nested managed types use '/'.
			string assemblyQualifiedName = TypeManager.LookupTypeMapping (mappings, javaType);
			// A Java class with no entry yields null, so the caller gets null instead of an
			// exception.
			if (assemblyQualifiedName == null) {
				return null;
			}
			// Type.GetType also returns null when the mapped name does not resolve in the loaded
			// assemblies, so a null result can mean either no entry or an entry that failed to
			// load.
			return Type.GetType (assemblyQualifiedName);
		}
		
		/// <summary>
		/// Converter registered for the "com/batch/android" package; it receives the
		/// slash-separated Java class name and returns the wrapper Type or null.
		/// </summary>
		static Type lookup_com_batch_android_package (string klass)
		{
			// Lazy build without a lock: two threads arriving together may each build an identical
			// array and one assignment wins, which is harmless because the contents never differ.
			if (package_com_batch_android_mappings == null)
				package_com_batch_android_mappings = new[]{
					"com/batch/android/Batch:MiveVik.Android.Batch",
					"com/batch/android/Batch$Actions:MiveVik.Android.Batch/Actions",
					"com/batch/android/Batch$Debug:MiveVik.Android.Batch/Debug",
					"com/batch/android/Batch$EventDispatcher:MiveVik.Android.Batch/EventDispatcher",
					"com/batch/android/Batch$EventDispatcher$Type:MiveVik.Android.Batch/EventDispatcher/Type",
					"com/batch/android/Batch$Inbox:MiveVik.Android.Batch/Inbox",
					"com/batch/android/Batch$Messaging:MiveVik.Android.Batch/Messaging",
					"com/batch/android/Batch$Messaging$DisplayHint:MiveVik.Android.Batch/Messaging/DisplayHint",
					"com/batch/android/Batch$Push:MiveVik.Android.Batch/Push",
					"com/batch/android/Batch$User:MiveVik.Android.Batch/User",
					"com/batch/android/BatchActionActivity:MiveVik.Android.BatchActionActivity",
					"com/batch/android/BatchActivityLifecycleHelper:MiveVik.Android.BatchActivityLifecycleHelper",
					"com/batch/android/BatchAlertContent:MiveVik.Android.BatchAlertContent",
					"com/batch/android/BatchAlertContent$CTA:MiveVik.Android.BatchAlertContent/CTA",
					"com/batch/android/BatchBannerContent:MiveVik.Android.BatchBannerContent",
					"com/batch/android/BatchBannerContent$Action:MiveVik.Android.BatchBannerContent/Action",
					"com/batch/android/BatchBannerContent$CTA:MiveVik.Android.BatchBannerContent/CTA",
					"com/batch/android/BatchBannerView:MiveVik.Android.BatchBannerView",
					"com/batch/android/BatchEventData:MiveVik.Android.BatchEventData",
					"com/batch/android/BatchImageContent:MiveVik.Android.BatchImageContent",
					"com/batch/android/BatchImageContent$Action:MiveVik.Android.BatchImageContent/Action",
					"com/batch/android/BatchInAppMessage:MiveVik.Android.BatchInAppMessage",
					"com/batch/android/BatchInboxFetcher:MiveVik.Android.BatchInboxFetcher",
					"com/batch/android/BatchInboxNotificationContent:MiveVik.Android.BatchInboxNotificationContent",
					"com/batch/android/BatchInterstitialContent:MiveVik.Android.BatchInterstitialContent",
					"com/batch/android/BatchInterstitialContent$CTA:MiveVik.Android.BatchInterstitialContent/CTA",
					"com/batch/android/BatchLandingMessage:MiveVik.Android.BatchLandingMessage",
					"com/batch/android/BatchMessage:MiveVik.Android.BatchMessage",
					"com/batch/android/BatchMessage$Format:MiveVik.Android.BatchMessage/Format",
					"com/batch/android/BatchMessageAction:MiveVik.Android.BatchMessageAction",
					"com/batch/android/BatchMessageCTA:MiveVik.Android.BatchMessageCTA",
					"com/batch/android/BatchMessagingException:MiveVik.Android.BatchMessagingException",
					"com/batch/android/BatchModalContent:MiveVik.Android.BatchModalContent",
					"com/batch/android/BatchModalContent$Action:MiveVik.Android.BatchModalContent/Action",
					"com/batch/android/BatchModalContent$CTA:MiveVik.Android.BatchModalContent/CTA",
					"com/batch/android/BatchNotificationAction:MiveVik.Android.BatchNotificationAction",
					"com/batch/android/BatchNotificationChannelsManager:MiveVik.Android.BatchNotificationChannelsManager",
					"com/batch/android/BatchNotificationChannelsManager$StringResChannelNameProvider:MiveVik.Android.BatchNotificationChannelsManager/StringResChannelNameProvider",
					"com/batch/android/BatchNotificationInterceptor:MiveVik.Android.BatchNotificationInterceptor",
					"com/batch/android/BatchNotificationSource:MiveVik.Android.BatchNotificationSource",
					"com/batch/android/BatchOptOutResultListener$ErrorPolicy:MiveVik.Android.BatchOptOutResultListenerErrorPolicy",
					"com/batch/android/BatchPushData:MiveVik.Android.BatchPushData",
					"com/batch/android/BatchPushJobService:MiveVik.Android.BatchPushJobService",
					"com/batch/android/BatchPushPayload:MiveVik.Android.BatchPushPayload",
					"com/batch/android/BatchPushPayload$ParsingException:MiveVik.Android.BatchPushPayload/ParsingException",
					"com/batch/android/BatchUserAttribute:MiveVik.Android.BatchUserAttribute",
					"com/batch/android/BatchUserAttribute$Type:MiveVik.Android.BatchUserAttribute/Type",
					"com/batch/android/BatchUserDataEditor:MiveVik.Android.BatchUserDataEditor",
					"com/batch/android/BatchUserProfile:MiveVik.Android.BatchUserProfile",
					"com/batch/android/Config:MiveVik.Android.Config",
					"com/batch/android/FailReason:MiveVik.Android.FailReason",
					"com/batch/android/LoggerLevel:MiveVik.Android.LoggerLevel",
					"com/batch/android/PushNotificationType:MiveVik.Android.PushNotificationType",
					"com/batch/android/UserAction:MiveVik.Android.UserAction",
				};
			// The table is sorted by Java name, and new entries should keep that order in case the
			// lookup relies on it.
			return Lookup (package_com_batch_android_mappings, klass);
		}
		
	}
}
