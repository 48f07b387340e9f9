/*
 * Presents ConfigurationPage through a native activity that shares its view model with the page,
 * shown as a fragment in the Resource.Id.content container with RestContent as the layout. On
 * back, the base handling runs, followed by the view model's close command when it can execute.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Google.Android.Material.Tabs;
using RenroFen.Forms.Pages.Settings;
using RenroFen.ViewModels.Settings;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Settings
{
    /// <summary>
    /// Rotation and screen size changes are handled in place rather than by recreating the
    /// activity.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat",
      ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConfigurationView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // Only a ConfigurationViewModel gets past this check. For it, CloseCommand must be
            // non-null and accept a null parameter before it runs.
            if (!(base.ViewModel is ConfigurationViewModel viewModel))
                return;

            if (viewModel.CloseCommand is ICommand closeCommand && closeCommand.CanExecute(null))
            {
                closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();


            var configurationPage = new ConfigurationPage(){ViewModel = base.ViewModel as ConfigurationViewModel};
            var fragment = configurationPage.CreateSupportFragment(this);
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
