// Stand-in for the Android part of Xamarin.Essentials (Android is not on this machine): the app's
// context and the permission results that Android hands back to an activity.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Xamarin.Essentials
{
	public static class Platform
	{
		public static Context AppContext => Application.Context;

		/// <summary>The stand-in's permission requests are answered at once (Permissions), so no request
		/// waits for these results.</summary>
		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
	}
}
