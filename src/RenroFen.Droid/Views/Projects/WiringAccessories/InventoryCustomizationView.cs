/*
 * Places the inventory customization page inside an Android activity. The page gets the activity's
 * view model and is shown as a support fragment in the base layout's content frame. Back runs the
 * default handling and then the view model's close command when that command allows it.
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
    public class InventoryCustomizationView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Nothing beyond the default back handling happens unless the view model is an
            // InventoryCustomizationViewModel with a non-null, executable close command.
            InventoryCustomizationViewModel viewModel = ViewModel as InventoryCustomizationViewModel;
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
            var formsPage = new InventoryCustomizationPage();

            formsPage.ViewModel = ViewModel as InventoryCustomizationViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // base_content has to contain the content_frame container that the fragment
            // transaction in OnCreate targets.
            SetContentView(Resource.Layout.base_content);
        }
    }
}
