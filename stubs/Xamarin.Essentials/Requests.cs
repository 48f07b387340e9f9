// Stand-in for Xamarin.Essentials (the served build only throws off a device): requests to other apps are recorded, nothing is opened.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>What the app asked other apps to do (browser, launcher, share, e-mail, phone, settings), one line each.</summary>
    public static class DeviceRequests
    {
        private static readonly List<string> _all = new List<string>();

        public static IReadOnlyList<string> All
        {
            get
            {
                lock (_all)
                {
                    return _all.ToArray();
                }
            }
        }

        internal static Task Add(string kind, string target)
        {
            lock (_all)
            {
                _all.Add($"{kind}: {target}");
            }

            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri) => DeviceRequests.Add("Launcher", uri?.ToString());

        public static Task OpenAsync(string uri) => DeviceRequests.Add("Launcher", uri);

        /// <summary>
        /// Records the URI and gives true without checking whether any app can open it, unlike
        /// Xamarin.Essentials, which returns false when none can.
        /// </summary>
        public static async Task<bool> TryOpenAsync(Uri uri)
        {
            await DeviceRequests.Add("Launcher", uri?.ToString());
            return true;
        }

        public static Task<bool> TryOpenAsync(string uri) => TryOpenAsync(new Uri(uri));
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => DeviceRequests.Add("Browser", uri);

        /// <summary>
        /// The launch mode is ignored here, whereas Xamarin.Essentials uses it to choose between an
        /// in-app browser and the external one.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => DeviceRequests.Add("Browser", uri);

        public static Task OpenAsync(string uri, BrowserLaunchOptions options) => DeviceRequests.Add("Browser", uri);
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
        public Rectangle PresentationSourceBounds { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request) => DeviceRequests.Add("Share", request.File?.FullPath);
    }

    public class EmailMessage
    {
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message) => DeviceRequests.Add("Email", string.Join(", ", message.To ?? new List<string>()));
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// Only records the number, whereas Xamarin.Essentials opens the phone dialer with it.
        /// </summary>
        public static void Open(string number) => DeviceRequests.Add("Phone", number);
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    /// <summary>The device's camera: the photo taken is the file the run's driver puts in NextPhotoPath
    /// (taken once); with none the user cancelled.</summary>
    public static class MediaPicker
    {
        public static string NextPhotoPath { get; set; }

        public static bool IsCaptureSupported => true;

        public static Task<FileResult> CapturePhotoAsync()
        {
            var path = NextPhotoPath;
            NextPhotoPath = null;
            return Task.FromResult(path == null ? null : new FileResult(path));
        }
    }
}

namespace Xamarin.Essentials
{
    /// <summary>
    /// A capture of the main display: its size; nothing is drawn on this device.
    /// </summary>
    public class ScreenshotResult
    {
        internal ScreenshotResult(DisplayInfo display)
        {
            Width = (int)display.Width;
            Height = (int)display.Height;
        }

        public int Width { get; }

        public int Height { get; }
    }

    public static class Screenshot
    {
        public static async Task<ScreenshotResult> CaptureAsync()
        {
            await DeviceRequests.Add("Screenshot", "main display");
            return new ScreenshotResult(DeviceDisplay.MainDisplayInfo);
        }
    }
}
