// Stand-in for Xamarin.Forms.Platform.Android's start-up (Android is not on this machine): Forms.Init
// gives Xamarin.Forms its platform services (main thread, timers, named sizes, storage...) and system
// resources, so that Forms pages and the Forms Application can be made. Nothing is drawn.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static Context Context { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			if (IsInitialized)
				return;
			IsInitialized = true;
			Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
			Device.Info = new Platform.Android.AndroidDeviceInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
			// The exported renderers and the effects of each resolution group, as Android's Forms does.
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>What Xamarin.Forms asks of the platform. The app's main thread is whichever thread runs
	/// it: work for the main thread runs at once.</summary>
	public sealed class AndroidPlatformServices : IPlatformServices
	{
		static readonly HttpClient Http = new HttpClient();

		public bool IsInvokeRequired => false;
		public string RuntimePlatform => Device.Android;
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public void BeginInvokeOnMainThread(Action action) => action();

		public Ticker CreateTicker() => new ThreadTicker();

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input)
		{
			using (var md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
		}

		/// <summary>Android's text sizes in scaled pixels.</summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Title: return 24;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

		public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

		/// <summary>Opening a URI hands a view intent to another app.</summary>
		public void OpenUriAction(Uri uri)
			=> ActivityThread.StartActivity(global::Android.App.Application.Context, new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

		/// <summary>Runs the callback every interval, on a timer thread, until it answers false.</summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ =>
			{
				if (!callback())
					timer.Dispose();
			}, null, interval, interval);
		}

		public void QuitApplication()
		{
			foreach (var activity in ActivityThread.Activities.Reverse())
				activity.Finish();
		}

		/// <summary>Nothing is measured: a view asks for no room.</summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

		sealed class ThreadTicker : Ticker
		{
			Timer _timer;

			int _pending;

			/// <summary>Animations may start from any thread here (no call is marshalled to the main thread), so the frames' list is changed and read under one lock.</summary>
			readonly object _frames = new object();

			public override int Insert(Func<long, bool> timeout)
			{
				lock (_frames)
					return base.Insert(timeout);
			}

			public override void Remove(int handle)
			{
				lock (_frames)
					base.Remove(handle);
			}

			public override void Remove(int handle, IDispatcher dispatcher)
			{
				lock (_frames)
					base.Remove(handle, dispatcher);
			}

			/// <summary>The frames tick on the main thread, one after another, as Android's choreographer does.</summary>
			protected override void EnableTimer() => _timer = new Timer(_ =>
			{
				if (Interlocked.Exchange(ref _pending, 1) == 0)
					ActivityThread.MainThread.Post(__ => { _pending = 0; lock (_frames) SendSignals(); }, null);
			}, null, 16, 16);

			protected override void DisableTimer()
			{
				_timer?.Dispose();
				_timer = null;
			}
		}

		sealed class FolderStorage : IIsolatedStorageFile
		{
			readonly string _root;

			public FolderStorage(string root) { _root = root; }

			string Full(string path) => Path.Combine(_root, path);

			public Task CreateDirectoryAsync(string path)
			{
				Directory.CreateDirectory(Full(path));
				return Task.CompletedTask;
			}

			public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
			public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
			public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
		}
	}

	/// <summary>The stand-in screen of Android.Util.DisplayMetrics, in Forms units.</summary>
	public sealed class AndroidDeviceInfo : DeviceInfo
	{
		static readonly global::Android.Util.DisplayMetrics Metrics = global::Android.Content.Res.Resources.System.DisplayMetrics;

		public override Size PixelScreenSize => new Size(Metrics.WidthPixels, Metrics.HeightPixels);
		public override Size ScaledScreenSize => new Size(Metrics.WidthPixels / Metrics.Density, Metrics.HeightPixels / Metrics.Density);
		public override double ScalingFactor => Metrics.Density;
	}

	/// <summary>The system's resources: the device styles that Forms names in Device.Styles.</summary>
	public sealed class SystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			var resources = new ResourceDictionary();
			resources[Device.Styles.TitleStyleKey] = TextStyle(NamedSize.Title);
			resources[Device.Styles.SubtitleStyleKey] = TextStyle(NamedSize.Subtitle);
			resources[Device.Styles.BodyStyleKey] = TextStyle(NamedSize.Body);
			resources[Device.Styles.CaptionStyleKey] = TextStyle(NamedSize.Caption);
			resources[Device.Styles.ListItemTextStyleKey] = TextStyle(NamedSize.Medium);
			resources[Device.Styles.ListItemDetailTextStyleKey] = TextStyle(NamedSize.Small);
			return resources;
		}

		static Style TextStyle(NamedSize size)
		{
			var style = new Style(typeof(Label));
			style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) });
			return style;
		}
	}
}
