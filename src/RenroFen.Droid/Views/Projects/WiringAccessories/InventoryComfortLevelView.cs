/*
 * Hosts the comfort level inventory page in an Android activity. A new page receives the
 * activity's view model and is committed as a fragment into the frame of the base layout. Back
 * closes the activity by default and then asks the view model to close.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class InventoryComfortLevelView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The cast yields null when the view model is of another type, and the command step is
            // then skipped.
            InventoryComfortLevelViewModel viewModel = ViewModel as InventoryComfortLevelViewModel;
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
            var formsPage = new InventoryComfortLevelPage();

            formsPage.ViewModel = ViewModel as InventoryComfortLevelViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            // Commit schedules the replacement rather than applying it at once, so the fragment is
            // attached after OnCreate returns.
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
