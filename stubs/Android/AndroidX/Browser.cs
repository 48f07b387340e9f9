// Stand-in for AndroidX.Browser's custom tabs (Android is not on this machine): launching a URL starts
// a view intent, which goes to another app (the browser) and is recorded, see ActivityThread.
using Android.Content;

namespace AndroidX.Browser.CustomTabs
{
	public class CustomTabsIntent : Java.Lang.Object
	{
		CustomTabsIntent(Intent intent) { Intent = intent; }

		public Intent Intent { get; }

		public void LaunchUrl(Context context, Android.Net.Uri url)
		{
			Intent.Data = url;
			context.StartActivity(Intent);
		}

		public class Builder : Java.Lang.Object
		{
			public Builder SetToolbarColor(int color) => this;
			public Builder SetShowTitle(bool showTitle) => this;
			public Builder EnableUrlBarHiding() => this;
			public CustomTabsIntent Build() => new CustomTabsIntent(new Intent(Intent.ActionView));
		}
	}
}
