/*
 * Activity that shows InventoryRockerMaterialModificationPage as a support fragment.
 * OnViewModelSet sets main_nav_activity as the content view. OnCreate puts the page's fragment
 * into MainLayout and gives the page the activity's view model. Back presses run the base handling
 * and then the view model's CloseCommand.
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
    /// The activity handles screen size and orientation changes itself, so rotating does not
    /// rebuild it or its fragment.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InventoryRockerMaterialModificationView : BaseView
    {    
        /// <summary>
        /// Base handling always runs here. The CloseCommand step that follows is skipped when the
        /// command is null or CanExecute(null) is false.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is InventoryRockerMaterialModificationViewModel viewModel)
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
            var page = new InventoryRockerMaterialModificationPage()
            {
                ViewModel = this.ViewModel as InventoryRockerMaterialModificationViewModel
            };

            // The page is built around the activity's view model. A different view model type
            // reaches it as null.
            var fragment = page.CreateSupportFragment(this);

            // The MainLayout id has to exist in the main_nav_activity content set by
            // OnViewModelSet when this transaction runs.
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
