/*
 * Hosts ProjectContributorsPage, a Xamarin.Forms page, as an AndroidX fragment in the BaseView
 * frame and binds it to the activity's ProjectContributorsViewModel. On back, the default handling
 * runs before the view model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProjectContributorsView : BaseView
    {
        /// <summary>
        /// The default back handling comes first, and the close command runs afterward in the same
        /// call.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The pattern match skips the command entirely when the activity's view model is not a
            // ProjectContributorsViewModel.
            if (ViewModel is ProjectContributorsViewModel viewModel)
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

            var currentPage = new ProjectContributorsPage
            {
                ViewModel = ViewModel as ProjectContributorsViewModel
            };

            // Replace swaps out any fragment already in Resource.Id.frame instead of stacking on
            // top of it, and no back-stack entry is added.
            var currentPageFragment = currentPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, currentPageFragment)
                                  .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
