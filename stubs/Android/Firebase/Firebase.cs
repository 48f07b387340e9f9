// Stand-in for Firebase for Android (Android is not on this machine): the analytics service is outside
// this machine, so events are kept in memory, and only while collection is enabled.
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase
{
	public sealed class FirebaseApp : Java.Lang.Object
	{
		FirebaseApp() { }

		public static FirebaseApp Instance { get; private set; }

		public static FirebaseApp InitializeApp(Context context) => Instance ??= new FirebaseApp();
	}
}

namespace Firebase.Analytics
{
	public sealed class FirebaseAnalytics : Java.Lang.Object
	{
		static FirebaseAnalytics _instance;

		FirebaseAnalytics() { }

		public bool CollectionEnabled { get; private set; } = true;

		/// <summary>The events logged, with their parameters.</summary>
		public IList<KeyValuePair<string, Bundle>> Events { get; } = new List<KeyValuePair<string, Bundle>>();

		public static FirebaseAnalytics GetInstance(Context context) => _instance ??= new FirebaseAnalytics();

		public void LogEvent(string name, Bundle parameters)
		{
			if (CollectionEnabled)
				Events.Add(new KeyValuePair<string, Bundle>(name, parameters));
		}

		public void SetAnalyticsCollectionEnabled(bool enabled) => CollectionEnabled = enabled;

		public string UserId { get; private set; }

		/// <summary>The user properties set.</summary>
		public IDictionary<string, string> UserProperties { get; } = new Dictionary<string, string>();

		public void SetUserId(string id) => UserId = id;

		public void SetUserProperty(string name, string value) => UserProperties[name] = value;
	}
}
