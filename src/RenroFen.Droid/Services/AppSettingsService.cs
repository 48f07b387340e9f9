/*
 * Launches the system Wi-Fi settings screen from the application context when asked to open
 * settings.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using RenroFen.Services;
using Xamarin.Essentials;
using Permission = Android.Content.PM.Permission;

namespace RenroFen.Droid.Services
{
    public class AppSettingsService : IAppSettingsService
    {
        public void OpenAppSettings()
        {
            var intent = new Intent(Settings.ActionWifiSettings);
            // Needed because the application context is not an activity and so has no task of its
            // own to start into.
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}
