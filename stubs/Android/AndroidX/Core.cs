// Stand-in for AndroidX.Core (Android is not on this machine): compat helpers over the stand-in's
// resources, and the file provider's content URIs.
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		public static int GetColor(Context context, int id) => context.Resources.GetColor(id);

		public static ColorStateList GetColorStateList(Context context, int id)
			=> new ColorStateList(new[] { new int[0] }, new[] { context.Resources.GetColor(id) });

		public static Drawable GetDrawable(Context context, int id) => new ResourceDrawable(id);
	}

	/// <summary>Hands out content URIs for the app's files under the provider's authority.</summary>
	public class FileProvider : Java.Lang.Object
	{
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
			=> Android.Net.Uri.Parse("content://" + authority + "/" + System.Uri.EscapeDataString(file.AbsolutePath.TrimStart('/')).Replace("%2F", "/"));
	}
}

namespace AndroidX.Core.Content.Resources
{
	public static class ResourcesCompat
	{
		public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor(id);

		public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => new ResourceDrawable(id);
	}
}

namespace AndroidX.Core.View
{
	public static class ViewCompat
	{
		public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
	}
}

namespace AndroidX.Core.App
{
	/// <summary>The app's notifications, which Android allows unless the user turns them off.</summary>
	public sealed class NotificationManagerCompat : Java.Lang.Object
	{
		NotificationManagerCompat() { }

		public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

		public bool AreNotificationsEnabled() => Android.App.NotificationManager.AppNotificationsEnabled;
	}
}
