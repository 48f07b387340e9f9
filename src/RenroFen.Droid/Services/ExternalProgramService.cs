/*
 * Checks for, downloads and opens other apps or links described by IExternalProgram, using
 * program.Uri as a package name for apps and as a link for web entries. Every method goes through
 * GetTopActivity, which tries the MvvmCross top activity and then the CurrentActivity plugin.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using DataLayer.Portable.Catalog;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Plugin.CurrentActivity;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class ExternalProgramService : IExternalProgramService
    {
        public bool IsInstalled(IExternalProgram program)
        {
            // Only Android (Droid) programs can count as installed; every other type reports false.
            if (program.Type != ExternalProgramType.Droid)
            {
                return false;
            }

            // Falls back to the application context when no top activity is known.
            var packageManager = (GetTopActivity() ?? Application.Context).PackageManager;
                    
            try
            {
                // Throws NameNotFoundException when no package with this name is installed; the
                // catch below turns that into false.
                packageManager.GetApplicationInfo(program.Uri, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
            }

            return false;
        }

        public void Download(IExternalProgram program)
        {
            // UriStore is opened with a view intent; this and the other launch methods need a
            // non-null top activity.
            GetTopActivity().StartActivity(new Intent(Intent.ActionView, Uri.Parse(program.UriStore)));
        }

        public void Open(IExternalProgram program)
        {
            var topActivity = GetTopActivity();

            if (program.Type == ExternalProgramType.Web)
            {
                topActivity.StartActivity(new Intent(Intent.ActionView, Uri.Parse(program.Uri)));
                return;
            }

            // Returns null when the package is not installed or has no launcher activity; then
            // nothing opens.
            var intent = topActivity.PackageManager.GetLaunchIntentForPackage(program.Uri);
            if (intent != null)
            {
                topActivity.StartActivity(intent);
            }
        }

        public void OpenSocialMedia(IExternalProgram program)
        {
            // Only social media programs are handled; other types return without effect.
            if (program.Type != ExternalProgramType.SocialMedia)
            {
                return;
            }

            var topActivity = GetTopActivity();

            try
            {
                var packageManager = topActivity.PackageManager;
                // Used only to throw NameNotFoundException when the app is missing, which sends
                // control to the catch.
                packageManager.GetApplicationInfo(program.Uri, PackageInfoFlags.Activities);

                var intentOpen = packageManager.GetLaunchIntentForPackage(program.Uri);
                if (intentOpen != null)
                {
                    topActivity.StartActivity(intentOpen);
                }
            }
            catch (PackageManager.NameNotFoundException)
            {
                // App not installed: the same Uri is handed to a view intent instead.
                topActivity.StartActivity(new Intent(Intent.ActionView, Uri.Parse(program.Uri)));
            }
        }

        public void OpenDeviceSettings()
        {
            var topActivity = GetTopActivity();
            // Opens the main system settings screen, not this app's page.
            topActivity.StartActivity(new Intent(Android.Provider.Settings.ActionSettings));
        }

        private Activity GetTopActivity()
        {
            Activity topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (topActivity == null)
            {
                // Either tracker may still give null, which callers receive as is.
                topActivity = CrossCurrentActivity.Current.Activity;
            }

            return topActivity;
        }
    }
}
