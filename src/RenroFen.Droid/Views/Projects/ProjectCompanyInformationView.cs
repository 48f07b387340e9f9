/*
 * Hosts ProjectCompanyInformationPage in an activity that shares its view model, placing the page
 * as a fragment in Resource.Id.content, with RestContent as the layout. Leaving with back saves
 * instead of closing: SaveCommand runs after the base back handling.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Google.Android.Material.Tabs;
using RenroFen.Forms.Pages.Settings;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
          ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ProjectCompanyInformationView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // A view model of another type ends here, so SaveCommand runs only for a
            // ProjectCompanyInformationViewModel, and without a CanExecute check.
            if (!(base.ViewModel is ProjectCompanyInformationViewModel viewModel))
                return;

            viewModel.SaveCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var projectCompanyInformationPage = new ProjectCompanyInformationPage(){ViewModel = base.ViewModel as ProjectCompanyInformationViewModel};
            var fragment = projectCompanyInformationPage.CreateSupportFragment(this);
            SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.content, fragment)
                .Commit();

            
            // AdjustResize shrinks the window while the soft keyboard is open, so form fields can
            // stay above it.
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustResize);
            
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.RestContent);
        }

    }
}
