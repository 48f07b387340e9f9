// Stand-in for Mono.Android's Android.Provider (Android is not on this machine): the settings screens'
// intent actions and the device's secure settings, which this stand-in device leaves unset.
using Android.Content;

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionSettings = "android.settings.SETTINGS";
		public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
		public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

		public static class Secure
		{
			public const string AndroidId = "android_id";

			public static string GetString(ContentResolver resolver, string name) => null;
		}
	}
}
