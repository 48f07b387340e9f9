/*
 * Activity that shows MeterBoardCreatePage in a support fragment and passes back presses to the
 * view model's CloseCommand. OnViewModelSet sets the main_nav_activity layout and stores
 * typeof(MainView) in BackViewType. OnCreate hides the action bar and replaces the MainLayout
 * content with the page's fragment, which gets the same view model.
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
    /// ScreenSize and Orientation are handled by the activity, so rotating does not recreate it.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MeterBoardCreateView : BaseView
    {    
        /// <summary>
        /// The base method is not called, so back never finishes the activity by itself.
        /// </summary>
        public override void OnBackPressed()
        {
            //If statement because we got this view when opening from filepath after opening a new project.  So it keeps us locked inside.
            if (this.ViewModel is MeterBoardCreateViewModel viewModel)
            {
                // A null CloseCommand fails the pattern match, and back is then ignored.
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
            var page = new MeterBoardCreatePage()
            {
                ViewModel = this.ViewModel as MeterBoardCreateViewModel
            };

            var fragment = page.CreateSupportFragment(this);

            // Replace removes any fragment already in MainLayout. Commit schedules the change
            // rather than running it at once.
            this.SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.MainLayout, fragment)
                .Commit();
        }

        /// <summary>
        /// A view model of another type makes the as-cast null, and the BackViewType assignment
        /// then throws.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            this.SetContentView(Resource.Layout.main_nav_activity);

            (this.ViewModel as MeterBoardCreateViewModel).BackViewType = typeof(MainView);
        }
    }
}
