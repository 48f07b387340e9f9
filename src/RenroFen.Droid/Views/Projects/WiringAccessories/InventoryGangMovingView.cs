/*
 * Hosts the gang moving inventory page in an Android activity. The activity's view model is handed
 * to a new page, and the page is converted to a support fragment that replaces the content of the
 * base layout's frame. Back also fires the view model's close command.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    /// <summary>
    /// Because rotation and screen resizing are declared as handled here, the activity and its
    /// embedded page survive those changes without OnCreate running again.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class InventoryGangMovingView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The close command runs after the default back handling and only if it exists and
            // CanExecute(null) is true.
            InventoryGangMovingViewModel viewModel = ViewModel as InventoryGangMovingViewModel;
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

            // The action bar is hidden so the embedded page is displayed without it.
            this.SupportActionBar.Hide();
            var formsPage = new InventoryGangMovingPage();

            formsPage.ViewModel = ViewModel as InventoryGangMovingViewModel;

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
