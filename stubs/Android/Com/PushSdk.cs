// Stand-in for the push-notification SDK that 001 (Com.Batch.Android) binds, and for its push server
// (neither is on this machine): the Java side of the calls that the binding makes and the app reaches.
// It keeps the configuration (the API key), the small icon of the notifications and the user attributes
// that the app sets; it starts once an activity starts after its configuration and then has an
// installation id, made on the first start and kept in the app's private storage. A run delivers a
// notification as the push server would (Deliver): the device shows it while the app's notifications
// are on, and its tap opens the app's launcher with the notification's payload in the intent's extras.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;

namespace Com.Batch.Android
{
	public static class PushSdk
	{
		/// <summary>The extra of the launcher's intent that holds a tapped notification's payload.</summary>
		internal const string PayloadKey = "com.batch";

		/// <summary>The fields of the SDK's Java objects (configurations, editors, payloads), by handle.</summary>
		static readonly Dictionary<IntPtr, Dictionary<string, object>> Objects = new Dictionary<IntPtr, Dictionary<string, object>>();
		static Context _started;

		public static string ApiKey { get; private set; }
		public static int SmallIconResourceId { get; private set; }
		/// <summary>Null until the SDK has started.</summary>
		public static string InstallationId { get; private set; }
		public static IDictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
		/// <summary>The notifications shown on the device and not yet tapped.</summary>
		public static IList<PushNotification> Notifications { get; } = new List<PushNotification>();

		static Dictionary<string, object> Fields(IJavaObject self)
		{
			lock (Objects)
				return Objects.TryGetValue(self.Handle, out var fields) ? fields : Objects[self.Handle] = new Dictionary<string, object>();
		}

		static string Name(string member) => member.Substring(0, member.IndexOf('.'));

		/// <summary>The SDK's Java classes, as the JNI stand-in (Java/Interop.cs) calls them.</summary>
		internal static readonly Dictionary<string, Func<string, IJavaObject, object[], object>> JavaClasses = new Dictionary<string, Func<string, IJavaObject, object[], object>>
		{
			["com/batch/android/Config"] = (member, self, args) => Fields(self)["apiKey"] = args[0],
			["com/batch/android/Batch"] = (member, self, args) => ApiKey = Fields((IJavaObject)args[0])["apiKey"] as string,
			["com/batch/android/BatchActivityLifecycleHelper"] = (member, self, args) => Name(member) == "onActivityStarted" ? Start() : null,
			["com/batch/android/Batch$Push"] = (member, self, args) => SmallIconResourceId = (int)args[0],
			["com/batch/android/Batch$User"] = (member, self, args) => Name(member) == "editor" ? JNIEnv.NewHandle(null) : (object)InstallationId,
			["com/batch/android/BatchUserDataEditor"] = (member, self, args) =>
			{
				var fields = Fields(self);
				if (Name(member) == "setAttribute")
					fields[(string)args[0]] = args[1] is Java.Util.Date date ? DateTimeOffset.FromUnixTimeMilliseconds(date.Time) : args[1];
				else
				{
					foreach (var attribute in fields)
						Attributes[attribute.Key] = attribute.Value;
					fields.Clear();
				}
				return self;
			},
			["com/batch/android/BatchPushPayload"] = (member, self, args) =>
			{
				if (Name(member) != "payloadFromBundle")
					return Name(member) == "hasDeeplink" ? Fields(self)["l"] != null : Fields(self)["l"];
				if (!((args[0] as Bundle)?.GetString(PayloadKey) is string json))
					return null;
				var payload = JNIEnv.NewHandle(null);
				lock (Objects)
					Objects[payload] = new Dictionary<string, object> { ["l"] = JsonDocument.Parse(json).RootElement.TryGetProperty("l", out var link) ? link.GetString() : null };
				return payload;
			},
		};

		/// <summary>On the first start of the app's process after the configuration: the installation id of
		/// this device's app, made once and kept in the app's private storage.</summary>
		static object Start()
		{
			if (ApiKey == null || _started == Application.Context)
				return null;
			_started = Application.Context;
			var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "shared_prefs", "com.batch.installation");
			if (!File.Exists(file))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, Guid.NewGuid().ToString().ToUpperInvariant());
			}
			InstallationId = File.ReadAllText(file);
			return null;
		}

		/// <summary>What the push server does: sends a notification to the installation of the app of the API
		/// key. The device shows it if it reaches this installation and the app's notifications are on.</summary>
		/// <returns>The notification shown, or null.</returns>
		public static PushNotification Deliver(string apiKey, string installationId, string title, string deeplink)
		{
			if (InstallationId == null || apiKey != ApiKey || installationId != InstallationId
				|| !NotificationManagerCompat.From(Application.Context).AreNotificationsEnabled())
				return null;
			var notification = new PushNotification(title, JsonSerializer.Serialize(new { l = deeplink }));
			Notifications.Add(notification);
			return notification;
		}
	}

	/// <summary>A notification shown on the device.</summary>
	public sealed class PushNotification
	{
		readonly string _payload;

		internal PushNotification(string title, string payload)
		{
			Title = title;
			_payload = payload;
		}

		public string Title { get; }

		/// <summary>The user taps it: it goes away and the app's launcher opens with its payload.</summary>
		public void Tap()
		{
			PushSdk.Notifications.Remove(this);
			var app = Application.Context;
			var launcher = app.GetType().Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			app.StartActivity(new Intent(app, launcher) { Action = Intent.ActionMain }.AddFlags(ActivityFlags.NewTask).PutExtra(PushSdk.PayloadKey, _payload));
		}
	}
}
