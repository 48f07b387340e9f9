/*
 * Shows the additional appliances inventory page inside an Android activity by binding the
 * activity's view model to the page and embedding it as a fragment. The back key closes through
 * default handling and then calls the view model's close command.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    /// <summary>
    /// Orientation and screen size changes are handled in place, so rotating the device does not
    /// recreate the activity and OnCreate does not run again.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class InventoryAdditionalAppliancesView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // A view model of any other type, or a null one, skips the close command entirely; so
            // does a command that refuses CanExecute(null).
            InventoryAdditionalAppliancesViewModel viewModel = ViewModel as InventoryAdditionalAppliancesViewModel;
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
            var formsPage = new InventoryAdditionalAppliancesPage();

            formsPage.ViewModel = ViewModel as InventoryAdditionalAppliancesViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
