/*
 * Activity that hosts InventoryRoomsListPage inside a support fragment. OnViewModelSet sets the
 * main_nav_activity layout. OnCreate swaps the page's fragment into MainLayout and gives the page
 * the activity's InventoryRoomsListViewModel. Back first runs the base handling and then the view
 * model's CloseCommand.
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
    /// Rotation and screen size changes are declared, so Android keeps this activity instead of
    /// recreating it.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InventoryRoomsListView : BaseView
    {    
        /// <summary>
        /// Because the base call comes first, the command runs after it. A null or non-executable
        /// command adds nothing to the press.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is InventoryRoomsListViewModel viewModel)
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
            var page = new InventoryRoomsListPage()
            {
                ViewModel = this.ViewModel as InventoryRoomsListViewModel
            };

            // CreateSupportFragment wraps the Forms page for the support fragment manager. A
            // mismatched view model type leaves the page's ViewModel null.
            var fragment = page.CreateSupportFragment(this);

            // Replace clears any earlier fragment in MainLayout. Commit does not run the change at
            // once.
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
