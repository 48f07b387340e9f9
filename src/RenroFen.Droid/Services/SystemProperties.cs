/*
 * Reports the platform, app version, build number, OS release and Mono runtime name for the
 * Android app.
 */
using Android.Content.PM;
using DataLayer.Portable.Installation;
using RenroFen.Services;

using AndroidApplication = Android.App.Application;

namespace RenroFen.Droid.Services
{
    public class SystemProperties : ISystemProperties
    {
        public ApplicationPlatform ApplicationPlatform => ApplicationPlatform.Android;

        /// <summary>
        /// Queries the package manager on every read; VersionName is the user-facing version
        /// string.
        /// </summary>
        public string ApplicationVersion => AndroidApplication.Context.PackageManager
            .GetPackageInfo(AndroidApplication.Context.PackageName, 0)
            .VersionName;

        /// <summary>
        /// VersionCode is the integer build number, returned as text.
        /// </summary>
        public string BuildVersion => AndroidApplication.Context.PackageManager
            .GetPackageInfo(AndroidApplication.Context.PackageName, 0)
            .VersionCode.ToString();

        public string OsVersion => Android.OS.Build.VERSION.Release;
        
        public string MonoVersion => Mono.Runtime.GetDisplayName();
    }
}
