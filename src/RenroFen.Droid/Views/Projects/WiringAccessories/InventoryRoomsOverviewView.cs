/*
 * Activity that shows InventoryRoomsOverviewPage as a support fragment. OnViewModelSet sets
 * main_nav_activity as the content view. OnCreate puts the page's fragment into the MainLayout
 * container and gives the page the activity's InventoryRoomsOverviewViewModel. Back is passed to
 * the base handling and then to CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using System.Windows.Input;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    /// <summary>
    /// Declaring ScreenSize and Orientation means rotation does not destroy the activity or re-add
    /// its fragment.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InventoryRoomsOverviewView : BaseView
    {    
        /// <summary>
        /// Base back handling is applied before the view model gets a chance. CloseCommand runs
        /// only when it exists and CanExecute(null) returns true.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is InventoryRoomsOverviewViewModel viewModel)
            {
                if (viewModel.CloseCommand is ICommand closeCommand)
                {
                    if (closeCommand.CanExecute(null))
                    {
                        closeCommand.Execute(null);
                    }
                }
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.Hide();

            // add the fragment
            var page = new InventoryRoomsOverviewPage()
            {
                ViewModel = this.ViewModel as InventoryRoomsOverviewViewModel
            };

            // The page holds the activity's view model. If the types do not match, the as-cast
            // passes null.
            var fragment = page.CreateSupportFragment(this);

            // The content view set in OnViewModelSet has to hold a view with the MainLayout id for
            // this replace to find its container.
            this.SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.MainLayout, fragment)
                .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            this.SetContentView(Resource.Layout.main_nav_activity);
        }
    }
}
