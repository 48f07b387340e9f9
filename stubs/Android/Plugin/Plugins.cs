// Stand-in for Plugin.CurrentActivity and Plugin.Media (Android is not on this machine): the current
// activity as the app sets it, and a gallery and camera whose photo the run's driver gives (none is a cancel).
using System.Threading.Tasks;
using Android.App;

namespace Plugin.CurrentActivity
{
	public interface ICurrentActivity
	{
		Activity Activity { get; set; }
		void Init(Application application);
	}

	public static class CrossCurrentActivity
	{
		public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

		sealed class CurrentActivityImplementation : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
		{
			Activity _activity;

			/// <summary>The activity last set (or, once initialized, last created or resumed), or else the activity shown.</summary>
			public Activity Activity
			{
				get => _activity ?? ActivityThread.Top;
				set => _activity = value;
			}

			public void Init(Application application) => application.RegisterActivityLifecycleCallbacks(this);

			public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState) => _activity = activity;
			public void OnActivityResumed(Activity activity) => _activity = activity;
			public void OnActivityStarted(Activity activity) { }
			public void OnActivityPaused(Activity activity) { }
			public void OnActivityStopped(Activity activity) { }
			public void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState) { }
			public void OnActivityDestroyed(Activity activity) { }
		}
	}
}

namespace Plugin.Media.Abstractions
{
	public enum PhotoSize
	{
		Small,
		Medium,
		Large,
		Full,
		Custom,
		MaxWidthHeight,
	}

	public class PickMediaOptions
	{
		public PhotoSize PhotoSize { get; set; }
		public int? MaxWidthHeight { get; set; }
		public int CompressionQuality { get; set; } = 100;
	}

	public class StoreCameraMediaOptions : PickMediaOptions
	{
		public string Directory { get; set; }
		public string Name { get; set; }
	}

	public class MediaFile
	{
		public MediaFile(string path) { Path = path; }
		public string Path { get; }
	}

	public interface IMedia
	{
		bool IsCameraAvailable { get; }
		Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
		Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
	}
}

namespace Plugin.Media
{
	using Plugin.Media.Abstractions;

	public static class CrossMedia
	{
		public static IMedia Current { get; } = new MediaImplementation();
	}

	/// <summary>The device's gallery and camera: the photo picked or taken is the file the run's driver
	/// puts in NextPhotoPath (taken once; the device's one photo, also Xamarin.Essentials' MediaPicker's);
	/// with none the user cancelled.</summary>
	public sealed class MediaImplementation : IMedia
	{
		public static string NextPhotoPath { get => Xamarin.Essentials.MediaPicker.NextPhotoPath; set => Xamarin.Essentials.MediaPicker.NextPhotoPath = value; }

		public bool IsCameraAvailable => true;

		public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Take());

		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Take());

		static MediaFile Take()
		{
			var path = NextPhotoPath;
			NextPhotoPath = null;
			return path == null ? null : new MediaFile(path);
		}
	}
}
