/*
 * Activity that embeds the Xamarin.Forms SearchProjectPage as a support fragment in the BaseView
 * frame, with the activity's SearchProjectViewModel as its view model. Pressing back runs the base
 * behaviour first, then the view model's CloseCommand if the command is present and executable.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;
using RenroFen.Results;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SearchProjectView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is SearchProjectViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                if (closeCommand?.CanExecute(null) == true)
                    closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // The as cast gives the page a null ViewModel when the activity's view model is of
            // another type.
            var currentPage = new SearchProjectPage
            {
                ViewModel = ViewModel as SearchProjectViewModel
            };

            var currentPageFragment = currentPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, currentPageFragment)
                                  .Commit();
        }

        /// <summary>
        /// Sets BaseView as the content, whose frame is the container that the fragment transaction
        /// in OnCreate replaces.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
