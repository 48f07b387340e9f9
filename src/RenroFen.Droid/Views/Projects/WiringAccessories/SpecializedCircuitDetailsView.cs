/*
 * Hosts the specialized circuit details page in an Android activity. OnViewModelSet loads the base
 * layout. OnCreate hides the action bar, passes the activity's view model to a new page and
 * commits the page as a fragment into the layout's content frame. Back runs the default handling
 * and then the view model's close command.
 */
using System;
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.WiringAccessories;
using RenroFen.ViewModels.WiringAccessories;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    /// <summary>
    /// Orientation and screen size changes do not recreate this activity, so the page fragment is
    /// not rebuilt on rotation.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SpecializedCircuitDetailsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Beyond the default back handling, nothing happens unless the view model matches and
            // its close command exists and accepts CanExecute(null).
            SpecializedCircuitDetailsViewModel viewModel = ViewModel as SpecializedCircuitDetailsViewModel;
            if (viewModel != null)
            {
                var command = viewModel.CloseCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.Hide();
            var formsPage = new SpecializedCircuitDetailsPage();

            formsPage.ViewModel = ViewModel as SpecializedCircuitDetailsViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // The fragment transaction in OnCreate targets content_frame, which must come from
            // this layout.
            SetContentView(Resource.Layout.base_content);
        }
    }
}
