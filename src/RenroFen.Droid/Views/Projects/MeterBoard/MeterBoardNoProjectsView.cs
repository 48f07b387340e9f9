/*
 * Activity that shows MeterBoardNoProjectsPage as a support fragment and routes the back button to
 * CloseCommand. OnViewModelSet sets main_nav_activity as the content view. OnCreate fills the
 * MainLayout container with the page's fragment and gives the page the activity's
 * MeterBoardNoProjectsViewModel.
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
    /// Because screen size and orientation changes are declared here, Android keeps the activity
    /// instance alive across rotation.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MeterBoardNoProjectsView : BaseView
    {    
        /// <summary>
        /// Base back handling is skipped. The key has an effect only if the view model has the
        /// expected type and its CloseCommand can execute.
        /// </summary>
        public override void OnBackPressed() {
            if (this.ViewModel is MeterBoardNoProjectsViewModel viewModel)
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
            var page = new MeterBoardNoProjectsPage()
            {
                ViewModel = this.ViewModel as MeterBoardNoProjectsViewModel
            };

            var fragment = page.CreateSupportFragment(this);

            // The container is found by id, so the content view set in OnViewModelSet must hold a
            // view with that id when the transaction runs.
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
