/*
 * Activity that hosts InventoryRoomsTexturesPage in a support fragment. OnViewModelSet sets
 * main_nav_activity as the content view. OnCreate replaces the MainLayout content with the page's
 * fragment, built around the activity's InventoryRoomsTexturesViewModel. The back button runs the
 * base handling and then the view model's CloseCommand.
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
    /// The activity declares screen size and orientation changes, so Android does not recreate it
    /// on rotation.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InventoryRoomsTexturesView : BaseView
    {    
        /// <summary>
        /// The base call runs unconditionally. The following checks skip CloseCommand if the view
        /// model has another type, the command is null, or it cannot execute.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is InventoryRoomsTexturesViewModel viewModel)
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
            var page = new InventoryRoomsTexturesPage()
            {
                ViewModel = this.ViewModel as InventoryRoomsTexturesViewModel
            };

            // CreateSupportFragment converts the Forms page into a fragment. A view model of
            // another type reaches the page as null.
            var fragment = page.CreateSupportFragment(this);

            // Replace drops any fragment already in MainLayout. Commit schedules the transaction.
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
