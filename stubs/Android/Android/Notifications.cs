// Stand-in for Android's notification settings and broadcasts (Android is not on this machine): the
// switch of the app's notifications on its page of the system settings, which the user turns there, and
// the broadcast by which Android tells the app's registered receivers that the switch changed.
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.App
{
	public class NotificationManager : Java.Lang.Object
	{
		public const string ActionAppBlockStateChanged = "android.app.action.APP_BLOCK_STATE_CHANGED";
		public const string ExtraBlockedState = "android.app.extra.BLOCKED_STATE";

		/// <summary>The app's notifications are on until the user turns them off in the system settings.</summary>
		public static bool AppNotificationsEnabled { get; private set; } = true;

		/// <summary>The user turns the switch on the app's page of the system settings; Android tells the app.</summary>
		public static void SwitchAppNotifications(bool enabled)
		{
			if (enabled == AppNotificationsEnabled)
				return;
			AppNotificationsEnabled = enabled;
			Content.BroadcastReceiver.Send(new Content.Intent(ActionAppBlockStateChanged).PutExtra(ExtraBlockedState, !enabled));
		}
	}
}

namespace Android.Content
{
	public class IntentFilter : Java.Lang.Object
	{
		public IntentFilter(string action) { Action = action; }

		public string Action { get; }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		static readonly List<(Context Application, BroadcastReceiver Receiver, IntentFilter Filter)> Registered = new List<(Context, BroadcastReceiver, IntentFilter)>();

		public abstract void OnReceive(Context context, Intent intent);

		internal static Intent Register(Context context, BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (Registered)
				Registered.Add((context.ApplicationContext, receiver, filter));
			return null;
		}

		/// <summary>The running app's receivers whose filter takes the intent's action get it.</summary>
		internal static void Send(Intent intent)
		{
			(Context Application, BroadcastReceiver Receiver, IntentFilter Filter)[] receivers;
			lock (Registered)
				receivers = Registered.Where(r => r.Application == Application.Context && r.Filter.Action == intent.Action).ToArray();
			foreach (var registered in receivers)
				registered.Receiver.OnReceive(registered.Application, intent);
		}
	}
}
