/*
 * Hosts the Xamarin.Forms ComplianceReportingPage as a support fragment in this activity and binds
 * it to a ComplianceReportingViewModel when the activity has one. OnViewModelSet supplies the
 * BaseView layout that holds the frame. The back button pairs the default behaviour with the view
 * model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.Forms.Pages.Projects.DistributionBoard;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ComplianceReportingView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is ComplianceReportingViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                // CloseCommand runs after base.OnBackPressed, so it acts only once the default
                // back handling has already happened.
                if (closeCommand?.CanExecute(null) == true)
                    closeCommand.Execute(null);
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var currentPage = new ComplianceReportingPage
            {
                ViewModel = ViewModel as ComplianceReportingViewModel,
            };

            // CreateSupportFragment wraps the Forms page in an AndroidX fragment that the
            // transaction can place.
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
