/*
 * Activity that presents ProjectInfoPage from Xamarin.Forms as a fragment inside the BaseView
 * layout and binds it to a ProjectInfoViewModel when this activity has one. Pressing back does the
 * default handling and then runs CloseCommand if the command is set and can execute.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;
using RenroFen.Forms.Pages.Projects;
using RenroFen.Results;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProjectInfoView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is ProjectInfoViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                // Because of the == true comparison, a null CloseCommand counts as not executable.
                if (closeCommand?.CanExecute(null) == true)
                    closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var currentPage = new ProjectInfoPage
            {
                ViewModel = ViewModel as ProjectInfoViewModel,
            };

            var currentPageFragment = currentPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, currentPageFragment)
                                  .Commit();
        }

        /// <summary>
        /// SetContentView loads the layout whose frame is the container that the transaction in
        /// OnCreate targets.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
