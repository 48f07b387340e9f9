/*
 * Activity that shows MeterBoardProjectsSearchPage inside a support fragment and sends back
 * presses to CloseCommand. OnViewModelSet loads main_nav_activity and points the view model's
 * BackViewType at MainView. OnCreate hides the action bar and puts the page's fragment, built on
 * the same view model, into MainLayout.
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
    /// Rotation and screen size changes are handled in place, so the activity is not recreated for
    /// them.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MeterBoardProjectsSearchView : BaseView
    {    
        /// <summary>
        /// The default Activity back behaviour is never reached because the base method is not
        /// called.
        /// </summary>
        public override void OnBackPressed()
        {
            //If statement because we got this view when opening from filepath after opening a new project.  So it keeps us locked inside.
            if (this.ViewModel is MeterBoardProjectsSearchViewModel viewModel)
            {
                // A missing command or a view model of another type leaves the press without
                // effect.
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
            var page = new MeterBoardProjectsSearchPage()
            {
                ViewModel = this.ViewModel as MeterBoardProjectsSearchViewModel
            };

            var fragment = page.CreateSupportFragment(this);

            // Replace clears whatever fragment MainLayout held before. Commit queues the
            // transaction.
            this.SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.MainLayout, fragment)
                .Commit();
        }

        /// <summary>
        /// BackViewType is set through an unchecked as-cast, so any view model other than
        /// MeterBoardProjectsSearchViewModel throws NullReferenceException here.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            this.SetContentView(Resource.Layout.main_nav_activity);

            (this.ViewModel as MeterBoardProjectsSearchViewModel).BackViewType = typeof(MainView);
        }
    }
}
