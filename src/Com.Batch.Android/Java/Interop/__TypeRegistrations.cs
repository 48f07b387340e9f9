/*
 * Lets the runtime resolve Java classes in the com/batch/android package to managed types.
 * RegisterPackages hands TypeManager that package name together with
 * lookup_com_batch_android_package. Each lookup fills the shared mapping table the first time it
 * is needed, then passes it and the Java class name to Lookup. Lookup turns a matching entry into
 * a Type. A null result means the class has no entry or its managed type can't be loaded.
 */
using System;

namespace Java.Interop {
	internal class __TypeRegistrations {

		/// <summary>
		/// Holds the "javaName:managedName" entries for the package. It stays null until the first
		/// lookup fills it, and later lookups reuse the same array.
		/// </summary>
		static string[] package_com_batch_android_mappings;
		/// <summary>
		/// The package array and the converter array are matched by position, so
		/// "com/batch/android" is served by the single converter beside it.
		/// </summary>
		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (new []{ "com/batch/android" },
					new Converter <string, Type> [] {
						lookup_com_batch_android_package,
					});
		}

		/// <summary>
		/// Takes the mapping table and a slash-separated Java class name such as
		/// "com/batch/android/Batch$Push". Returns the matching managed Type, or null.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			// Entries are "javaName:managedName" pairs, such as
			// "com/batch/android/Batch$Push:Com.Batch.Android.Batch/Push"; nested Java classes use
			// '$' and nested managed types use '/'.
			string assemblyQualifiedName = TypeManager.LookupTypeMapping (mappings, javaType);
			// No entry matched javaType, so null is returned without trying to load any type.
			if (assemblyQualifiedName == null) {
				return null;
			}
			// Type.GetType returns null when the name can't be resolved to a loaded type, so
			// callers can get null here even though an entry matched.
			return Type.GetType (assemblyQualifiedName);
		}
		
		/// <summary>
		/// Serves as the Converter registered for com/batch/android. klass is the Java class name
		/// that the runtime asks to resolve.
		/// </summary>
		static Type lookup_com_batch_android_package (string klass)
		{
			// The table is built on the first call that finds the field null. Nested names need
			// not match on both sides: "BatchOptOutResultListener$ErrorPolicy" maps to the
			// top-level managed type "BatchOptOutResultListenerErrorPolicy". Entries are in
			// ordinal order of their Java names, with '$' sorting before letters, so "Batch$User"
			// comes before "BatchActionActivity".
			if (package_com_batch_android_mappings == null)
				package_com_batch_android_mappings = new[]{
					"com/batch/android/Batch:Com.Batch.Android.Batch",
					"com/batch/android/Batch$Actions:Com.Batch.Android.Batch/Actions",
					"com/batch/android/Batch$Debug:Com.Batch.Android.Batch/Debug",
					"com/batch/android/Batch$EventDispatcher:Com.Batch.Android.Batch/EventDispatcher",
					"com/batch/android/Batch$EventDispatcher$Type:Com.Batch.Android.Batch/EventDispatcher/Type",
					"com/batch/android/Batch$Inbox:Com.Batch.Android.Batch/Inbox",
					"com/batch/android/Batch$Messaging:Com.Batch.Android.Batch/Messaging",
					"com/batch/android/Batch$Messaging$DisplayHint:Com.Batch.Android.Batch/Messaging/DisplayHint",
					"com/batch/android/Batch$Push:Com.Batch.Android.Batch/Push",
					"com/batch/android/Batch$User:Com.Batch.Android.Batch/User",
					"com/batch/android/BatchActionActivity:Com.Batch.Android.BatchActionActivity",
					"com/batch/android/BatchActivityLifecycleHelper:Com.Batch.Android.BatchActivityLifecycleHelper",
					"com/batch/android/BatchAlertContent:Com.Batch.Android.BatchAlertContent",
					"com/batch/android/BatchAlertContent$CTA:Com.Batch.Android.BatchAlertContent/CTA",
					"com/batch/android/BatchBannerContent:Com.Batch.Android.BatchBannerContent",
					"com/batch/android/BatchBannerContent$Action:Com.Batch.Android.BatchBannerContent/Action",
					"com/batch/android/BatchBannerContent$CTA:Com.Batch.Android.BatchBannerContent/CTA",
					"com/batch/android/BatchBannerView:Com.Batch.Android.BatchBannerView",
					"com/batch/android/BatchEventData:Com.Batch.Android.BatchEventData",
					"com/batch/android/BatchImageContent:Com.Batch.Android.BatchImageContent",
					"com/batch/android/BatchImageContent$Action:Com.Batch.Android.BatchImageContent/Action",
					"com/batch/android/BatchInAppMessage:Com.Batch.Android.BatchInAppMessage",
					"com/batch/android/BatchInboxFetcher:Com.Batch.Android.BatchInboxFetcher",
					"com/batch/android/BatchInboxNotificationContent:Com.Batch.Android.BatchInboxNotificationContent",
					"com/batch/android/BatchInterstitialContent:Com.Batch.Android.BatchInterstitialContent",
					"com/batch/android/BatchInterstitialContent$CTA:Com.Batch.Android.BatchInterstitialContent/CTA",
					"com/batch/android/BatchLandingMessage:Com.Batch.Android.BatchLandingMessage",
					"com/batch/android/BatchMessage:Com.Batch.Android.BatchMessage",
					"com/batch/android/BatchMessage$Format:Com.Batch.Android.BatchMessage/Format",
					"com/batch/android/BatchMessageAction:Com.Batch.Android.BatchMessageAction",
					"com/batch/android/BatchMessageCTA:Com.Batch.Android.BatchMessageCTA",
					"com/batch/android/BatchMessagingException:Com.Batch.Android.BatchMessagingException",
					"com/batch/android/BatchModalContent:Com.Batch.Android.BatchModalContent",
					"com/batch/android/BatchModalContent$Action:Com.Batch.Android.BatchModalContent/Action",
					"com/batch/android/BatchModalContent$CTA:Com.Batch.Android.BatchModalContent/CTA",
					"com/batch/android/BatchNotificationAction:Com.Batch.Android.BatchNotificationAction",
					"com/batch/android/BatchNotificationChannelsManager:Com.Batch.Android.BatchNotificationChannelsManager",
					"com/batch/android/BatchNotificationChannelsManager$StringResChannelNameProvider:Com.Batch.Android.BatchNotificationChannelsManager/StringResChannelNameProvider",
					"com/batch/android/BatchNotificationInterceptor:Com.Batch.Android.BatchNotificationInterceptor",
					"com/batch/android/BatchNotificationSource:Com.Batch.Android.BatchNotificationSource",
					"com/batch/android/BatchOptOutResultListener$ErrorPolicy:Com.Batch.Android.BatchOptOutResultListenerErrorPolicy",
					"com/batch/android/BatchPushData:Com.Batch.Android.BatchPushData",
					"com/batch/android/BatchPushJobService:Com.Batch.Android.BatchPushJobService",
					"com/batch/android/BatchPushPayload:Com.Batch.Android.BatchPushPayload",
					"com/batch/android/BatchPushPayload$ParsingException:Com.Batch.Android.BatchPushPayload/ParsingException",
					"com/batch/android/BatchUserAttribute:Com.Batch.Android.BatchUserAttribute",
					"com/batch/android/BatchUserAttribute$Type:Com.Batch.Android.BatchUserAttribute/Type",
					"com/batch/android/BatchUserDataEditor:Com.Batch.Android.BatchUserDataEditor",
					"com/batch/android/BatchUserProfile:Com.Batch.Android.BatchUserProfile",
					"com/batch/android/Config:Com.Batch.Android.Config",
					"com/batch/android/FailReason:Com.Batch.Android.FailReason",
					"com/batch/android/LoggerLevel:Com.Batch.Android.LoggerLevel",
					"com/batch/android/PushNotificationType:Com.Batch.Android.PushNotificationType",
					"com/batch/android/UserAction:Com.Batch.Android.UserAction",
				};
			// A class absent from the table, such as one from another package, produces null here
			// rather than an exception.
			return Lookup (package_com_batch_android_mappings, klass);
		}
		
	}
}
