/*
 * Activity that wraps the Xamarin.Forms CommunicationBoxPage in the frame of the BaseView layout.
 * It passes the page this activity's view model when that view model is a
 * CommunicationBoxViewModel. Pressing back runs the default handling first, then the view model's
 * CloseCommand if that command exists and allows execution.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.Results;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CommunicationBoxView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is CommunicationBoxViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                // Comparing to true treats a null command the same as one that cannot execute.
                if (closeCommand?.CanExecute(null) == true)
                    closeCommand.Execute(null);
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var currentPage = new CommunicationBoxPage
            {
                ViewModel = ViewModel as CommunicationBoxViewModel,
            };

            var currentPageFragment = currentPage.CreateSupportFragment(this);
            // Replace targets Resource.Id.frame, which comes from the BaseView layout set in
            // OnViewModelSet. Without that layout the container cannot be found.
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
