// Stand-in for Xamarin.Essentials (the served build only throws off a device): the device's description, set by a host.
using System;

namespace Xamarin.Essentials
{
    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public override string ToString() => Name ?? string.Empty;
    }

    public readonly record struct DeviceIdiom(string Name)
    {
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public override string ToString() => Name ?? string.Empty;
    }

    public enum DeviceType
    {
        Physical,
        Virtual
    }

    /// <summary>The app runs on the Android stand-in: an Android 13 phone, no real hardware.</summary>
    public static class DeviceInfo
    {
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;
        public static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;
        public static Version Version { get; set; } = new Version(13, 0);
        public static DeviceType DeviceType { get; set; } = DeviceType.Virtual;
    }

    public readonly record struct DisplayInfo(double Width, double Height, double Density);

    public class DisplayInfoChangedEventArgs : EventArgs
    {
    }

    public static class DeviceDisplay
    {
        private static DisplayInfo _mainDisplayInfo = new DisplayInfo(1080, 1920, 3);

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;

        public static DisplayInfo MainDisplayInfo
        {
            get => _mainDisplayInfo;
            set
            {
                _mainDisplayInfo = value;
                MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs());
            }
        }
    }

    public static class AppInfo
    {
        /// <summary>The app's version; a host sets it.</summary>
        public static string VersionString { get; set; } = "1.0.0";

        public static void ShowSettingsUI() => DeviceRequests.Add("Settings", "app settings");
    }

    public static class VersionTracking
    {
        private const string ConstantVersionKey = "VersionTracking.LastVersion";

        public static string CurrentVersion => AppInfo.VersionString;

        public static void Track() => Preferences.Set(ConstantVersionKey, CurrentVersion);
    }

    /// <summary>There is no UI thread here: every thread counts as the main one.</summary>
    public static class MainThread
    {
        public static bool IsMainThread => true;
    }
}
