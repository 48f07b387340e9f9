/*
 * Hosts MyInformationPage in an activity that shares its view model, with the page placed as a
 * fragment in Resource.Id.content and RestContent as the layout. Back saves rather than closes:
 * after the base handling, SaveCommand runs for a MyInformationViewModel without a CanExecute
 * check.
 */
using System;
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
    [Activity(Theme = "@style/SchemaAppThemeCompat",
          ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MyInformationView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Any other view model type returns here, and nothing is saved.
            if (!(base.ViewModel is MyInformationViewModel viewModel))
                return;

            viewModel.SaveCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var myInformationPage = new MyInformationPage(){ViewModel = base.ViewModel as MyInformationViewModel};
            var fragment = myInformationPage.CreateSupportFragment(this);
            SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.content, fragment)
                .Commit();

            // AdjustResize shrinks the window while the soft keyboard is open, letting the page's
            // fields stay visible above it.
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustResize);
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.RestContent);
        }

    }
}
