// Stand-in for Mono.Android's Android.Content (Android is not on this machine): contexts, intents and
// resources. An intent for one of the app's activities, named or taken by an intent filter of the app's
// AndroidManifest.xml, starts it through ActivityThread; an intent for another app (an action such as
// ActionView that no activity of the app takes) is only recorded, since no other app is installed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater";
		public const string InputMethodService = "input_method";
		public const string AudioService = "audio";

		protected Context() { }
		protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public virtual Context ApplicationContext => Application.Context;
		public virtual Resources Resources => Resources.System;
		public virtual string PackageName => Application.Context is Application app && app != this ? app.PackageName : "com.stand_in.app";
		public virtual PackageManager PackageManager => PackageManager.Instance;
		public virtual ContentResolver ContentResolver => ContentResolver.Instance;

		/// <summary>Starts one of the app's activities the way Android does; see ActivityThread.</summary>
		public virtual void StartActivity(Intent intent) => ActivityThread.StartActivity(this, intent);

		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => BroadcastReceiver.Register(this, receiver, filter);

		public virtual object GetSystemService(string name) => SystemServices.Get(this, name);

		public string GetString(int resId) => Resources.GetString(resId);

		public Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;

		/// <summary>A new context for the configuration: it holds the system's resources.</summary>
		public virtual Context CreateConfigurationContext(Configuration configuration) => new ContextWrapper(this);
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper() { }
		public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
		protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Context BaseContext { get; private set; }
	}

	/// <summary>The services a context hands out by name; each is made once per context kind.</summary>
	static class SystemServices
	{
		static readonly Dictionary<string, object> Services = new Dictionary<string, object>();

		public static object Get(Context context, string name)
		{
			if (name == Context.LayoutInflaterService)
				return new Android.Views.LayoutInflater(context);
			lock (Services)
			{
				if (!Services.TryGetValue(name, out var service))
				{
					service = Create(name);
					if (service != null)
						Services[name] = service;
				}
				return service;
			}
		}

		static object Create(string name)
		{
			switch (name)
			{
				case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case Context.AudioService: return new Android.Media.AudioManager();
				default: return null;
			}
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 0x1,
		GrantWriteUriPermission = 0x2,
		NoHistory = 0x40000000,
		SingleTop = 0x20000000,
		NewTask = 0x10000000,
		ClearTop = 0x04000000,
		ReorderToFront = 0x00020000,
		NoAnimation = 0x00010000,
		ClearTask = 0x00008000,
	}

	/// <summary>What starting an intent that no activity handles throws on a device.</summary>
	public class ActivityNotFoundException : Java.Lang.Exception
	{
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionMain = "android.intent.action.MAIN";

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }
		public Intent(Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		/// <summary>The activity class the intent names, when it names one.</summary>
		public Type Component { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras { get; } = new Bundle();

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetDataAndType(Android.Net.Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		public Intent PutExtra(string name, string value) { Extras.PutString(name, value); return this; }
		public Intent PutExtra(string name, int value) { Extras.PutInt(name, value); return this; }
		public Intent PutExtra(string name, bool value) { Extras.PutBoolean(name, value); return this; }
		public Intent PutExtra(string name, Java.Lang.Object value) { Extras.Put(name, value); return this; }

		/// <summary>The app's activity that the intent names or that the manifest's filters give it; a view
		/// intent that none takes goes to another app's viewer, which Activity stands for.</summary>
		public Type ResolveActivity(PackageManager packageManager) => Component ?? Manifest.Resolve(this) ?? (Action == ActionView ? typeof(Activity) : null);
	}

	/// <summary>The app's AndroidManifest.xml beside it: the activities its intent filters name.</summary>
	static class Manifest
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		static List<(string Activity, XElement Filter)> _filters;

		/// <summary>The activity whose intent filter takes the intent (action, default category and data).</summary>
		public static Type Resolve(Intent intent)
		{
			if (_filters == null)
			{
				var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
				_filters = !File.Exists(path) ? new List<(string, XElement)>() : XDocument.Load(path).Descendants("activity")
					.SelectMany(a => a.Elements("intent-filter").Select(f => ((string)a.Attribute(AndroidNs + "name"), f))).ToList();
			}
			var name = _filters.FirstOrDefault(f => Takes(f.Filter, intent)).Activity;
			return name == null ? null : AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(Activity).Assembly.GetName().Name))
				.SelectMany(a => a.GetTypes()).FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
					&& string.Equals(t.GetCustomAttribute<ActivityAttribute>()?.Name ?? t.FullName, name, StringComparison.OrdinalIgnoreCase));
		}

		static bool Takes(XElement filter, Intent intent)
		{
			string[] Values(string element, string attribute) => filter.Elements(element).Select(e => (string)e.Attribute(AndroidNs + attribute)).Where(v => v != null).ToArray();
			var uri = intent.Data;
			string[] schemes = Values("data", "scheme"), hosts = Values("data", "host"), types = Values("data", "mimeType"),
				paths = Values("data", "path"), prefixes = Values("data", "pathPrefix");
			return Values("action", "name").Contains(intent.Action) && Values("category", "name").Contains("android.intent.category.DEFAULT")
				&& (schemes.Length == 0 ? uri == null || types.Length > 0 : uri != null && schemes.Contains(uri.Scheme))
				&& (hosts.Length == 0 || hosts.Contains(uri?.Host))
				&& (paths.Length + prefixes.Length == 0 || paths.Contains(uri?.Path) || prefixes.Any(p => uri?.Path?.StartsWith(p) == true))
				&& (types.Length == 0 ? intent.Type == null : types.Any(t => intent.Type != null && (t == intent.Type || t.EndsWith("/*") && intent.Type.StartsWith(t.TrimEnd('*')))));
		}
	}

	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver();
	}

	public interface IDialogInterface : IJavaObject
	{
		void Dismiss();
		void Cancel();
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Mcc = 0x1,
		Mnc = 0x2,
		Locale = 0x4,
		Touchscreen = 0x8,
		Keyboard = 0x10,
		KeyboardHidden = 0x20,
		Navigation = 0x40,
		Orientation = 0x80,
		ScreenLayout = 0x100,
		UiMode = 0x200,
		ScreenSize = 0x400,
		SmallestScreenSize = 0x800,
		Density = 0x1000,
		LayoutDirection = 0x2000,
		FontScale = 0x40000000,
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3,
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		User = 2,
		Behind = 3,
		Sensor = 4,
		Nosensor = 5,
		SensorLandscape = 6,
		SensorPortrait = 7,
		FullSensor = 10,
		FullUser = 13,
		Locked = 14,
	}

	public enum Permission
	{
		Denied = -1,
		Granted = 0,
	}

	/// <summary>The package manager of a device with no other app installed.</summary>
	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		public Intent GetLaunchIntentForPackage(string packageName) => null;

		/// <summary>Only this app is installed.</summary>
		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != Application.Context?.PackageName)
				throw new NameNotFoundException(packageName);
			return new ApplicationInfo { PackageName = packageName };
		}

		public PackageInfo GetPackageInfo(string packageName, int flags)
		{
			if (packageName != Application.Context?.PackageName)
				throw new NameNotFoundException(packageName);
			var version = Application.Context.GetType().Assembly.GetName().Version ?? new Version(1, 0);
			return new PackageInfo { PackageName = packageName, VersionName = version.ToString(3), VersionCode = version.Major };
		}

		public class NameNotFoundException : Android.Util.AndroidException
		{
			public NameNotFoundException() { }
			public NameNotFoundException(string name) : base(name) { }
		}
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 0x1,
		MetaData = 0x80,
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
	}
}

namespace Android.Content.Res
{
	/// <summary>The app's resources: values are read from the app's Resources/values/*.xml beside it,
	/// found by the name that the id has in the app's Resource class. Nothing is drawn, so the screen is a
	/// stand-in one.</summary>
	public class Resources : Java.Lang.Object
	{
		public static Resources System { get; } = new Resources();

		public Configuration Configuration { get; } = new Configuration();
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		public string GetString(int id) => Android.Views.Layout.Value("String", id) ?? string.Empty;

		public int GetColor(int id)
		{
			var value = Android.Views.Layout.Value("Color", id);
			return value != null && value.StartsWith("#") ? Android.Graphics.Color.ParseColor(value).ToArgb() : 0;
		}

		/// <summary>A dimension in pixels: "16dp" is 16 times the density.</summary>
		public float GetDimension(int id)
		{
			var value = Android.Views.Layout.Value("Dimension", id) ?? "0";
			var number = value.TrimEnd('d', 'p', 'i', 's', 'x', 't');
			float.TryParse(number, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var amount);
			return value.EndsWith("dp") || value.EndsWith("dip") ? amount * DisplayMetrics.Density
				: value.EndsWith("sp") ? amount * DisplayMetrics.ScaledDensity : amount;
		}

		public class Theme : Java.Lang.Object
		{
		}
	}

	/// <summary>The app's assets: the files under Assets/ beside the app.</summary>
	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		public global::System.IO.Stream Open(string fileName)
			=> global::System.IO.File.OpenRead(global::System.IO.Path.Combine(global::System.AppContext.BaseDirectory, "Assets", fileName));
	}

	public class Configuration : Java.Lang.Object
	{
		public float FontScale { get; set; } = 1;
		public Android.Content.Res.Orientation Orientation { get; set; } = Android.Content.Res.Orientation.Portrait;
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
	}

	public class ColorStateList : Java.Lang.Object
	{
		public ColorStateList(int[][] states, int[] colors)
		{
			States = states;
			Colors = colors;
		}

		public int[][] States { get; }
		public int[] Colors { get; }
		public int DefaultColor => Colors.Length > 0 ? Colors[Colors.Length - 1] : 0;

		public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
	}
}
