/*
 * Activity that shows InventoryPlateMaterialModificationPage as a support fragment. OnViewModelSet
 * sets main_nav_activity as the content view. OnCreate places the page's fragment in MainLayout
 * and gives the page the activity's view model. On back, the base handling runs first and then the
 * view model's CloseCommand if it can execute.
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
    /// Rotation and screen size changes do not recreate this activity because it declares them
    /// itself.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InventoryPlateMaterialModificationView : BaseView
    {    
        /// <summary>
        /// base.OnBackPressed runs before the command check, so its effect happens even when
        /// CloseCommand is null or cannot execute.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is InventoryPlateMaterialModificationViewModel viewModel)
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
            var page = new InventoryPlateMaterialModificationPage()
            {
                ViewModel = this.ViewModel as InventoryPlateMaterialModificationViewModel
            };

            // CreateSupportFragment turns the Forms page into a fragment the
            // SupportFragmentManager can place.
            var fragment = page.CreateSupportFragment(this);

            // The target container is found by id in the content view set in OnViewModelSet.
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
