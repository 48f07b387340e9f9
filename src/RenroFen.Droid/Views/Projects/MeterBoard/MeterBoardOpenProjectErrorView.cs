/*
 * Activity that hosts MeterBoardOpenProjectErrorPage in a support fragment and hands the back
 * button to the view model's CloseCommand. OnViewModelSet sets the main_nav_activity layout.
 * OnCreate creates the page with the activity's MeterBoardOpenProjectErrorViewModel and replaces
 * the MainLayout content with it.
 */
using Android.App;
using Android.Content.PM;
using RenroFen.Forms.Pages.Projects.MeterBoard;
using RenroFen.ViewModels.Projects.MeterBoard;
using System.Windows.Input;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.MeterBoard
{
    /// <summary>
    /// The declared configuration changes stop Android from destroying and recreating this activity
    /// when the screen turns.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MeterBoardOpenProjectErrorView : BaseView
    {    
        /// <summary>
        /// No base call is made, so only CloseCommand decides what back does. If CanExecute(null)
        /// returns false, the press is dropped.
        /// </summary>
        public override void OnBackPressed() {
            if (this.ViewModel is MeterBoardOpenProjectErrorViewModel viewModel)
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
            var page = new MeterBoardOpenProjectErrorPage()
            {
                ViewModel = this.ViewModel as MeterBoardOpenProjectErrorViewModel
            };

            // A wrong view model type reaches the page as null through the as-cast.
            var fragment = page.CreateSupportFragment(this);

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
