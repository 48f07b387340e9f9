/*
 * Activity that hosts InventoryPlateOptionsPage in a support fragment. OnViewModelSet sets
 * main_nav_activity as the layout. OnCreate replaces the MainLayout content with the page's
 * fragment, which receives the activity's InventoryPlateOptionsViewModel. The back button triggers
 * the base handling and then CloseCommand.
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
    /// Declaring ScreenSize and Orientation keeps Android from recreating the activity when the
    /// device rotates.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InventoryPlateOptionsView : BaseView
    {    
        /// <summary>
        /// The base call comes first, and CloseCommand runs afterwards only if the view model has
        /// the right type and CanExecute(null) is true.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is InventoryPlateOptionsViewModel viewModel)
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
            var page = new InventoryPlateOptionsPage()
            {
                ViewModel = this.ViewModel as InventoryPlateOptionsViewModel
            };

            // If the activity's view model is not an InventoryPlateOptionsViewModel, the page gets
            // a null ViewModel from the as-cast.
            var fragment = page.CreateSupportFragment(this);

            // Replace swaps out any fragment already in MainLayout. Commit schedules the change.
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
