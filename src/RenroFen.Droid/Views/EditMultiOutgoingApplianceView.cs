/*
 * Presents the Forms EditMultiOutgoingAppliancePage in a popup-style activity. The popup_view
 * layout is applied once the view model is set. OnCreate then creates the page, hands it the
 * activity's EditMultiOutgoingApplianceViewModel and mounts it as a support fragment in
 * content_frame. Back presses go to the base class first and afterwards trigger the view model's
 * CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using MvvmCross.Forms.Views;
using MvvmCross;
using AndroidX.Fragment.App;
using Xamarin.Forms.Platform.Android;
using MvvmCross.Presenters;
using RenroFen.Droid.Services;
using RenroFen.Services;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",  ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EditMultiOutgoingApplianceView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // The type test both guards against a null view model and gives typed access to
            // CloseCommand.
            if (ViewModel is RenroFen.ViewModels.Projects.DistributionBoard.EditMultiOutgoingApplianceViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // Execute runs only when the command is non-null and CanExecute(null) reports
                // true.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new EditMultiOutgoingAppliancePage();
            // A view model of another type makes the as cast produce null, leaving the page
            // unbound.
            page.ViewModel = ViewModel as RenroFen.ViewModels.Projects.DistributionBoard.EditMultiOutgoingApplianceViewModel;
            var fragment = page.CreateSupportFragment(this);
            // Replace targets content_frame, so the popup_view layout must already be the content
            // view here.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.content_frame, fragment)
                .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.popup_view);
        }
    }
}
