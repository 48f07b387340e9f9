/*
 * Shows DeveloperSettingsPage as an Android activity. The page gets this activity's view model and
 * is committed as a fragment into Resource.Id.content, with RestContent set as the layout in
 * OnViewModelSet.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using RenroFen.Forms.Pages.Settings;
using RenroFen.ViewModels.Settings;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Settings
{

    [Activity(Theme = "@style/SchemaAppThemeCompat",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class DeveloperSettingsView : BaseView
    {
        /// <summary>
        /// The base back handling runs, then CloseCommand with no CanExecute check. Other view
        /// model types or a null command skip it.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            (base.ViewModel as DeveloperSettingsViewModel)?.CloseCommand?.Execute(null);
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The action bar is hidden so only the Forms page shows.
            SupportActionBar.Hide();
            
            var settingsPage = new DeveloperSettingsPage(){ViewModel = base.ViewModel as DeveloperSettingsViewModel};
            var fragment = settingsPage.CreateSupportFragment(this);
            SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.content, fragment)
                .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.RestContent);
        }

    }
}
