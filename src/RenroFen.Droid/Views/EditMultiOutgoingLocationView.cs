/*
 * Hosts the Forms EditMultiOutgoingLocationPage inside an Android activity. When the view model is
 * set, the popup_view layout is loaded. OnCreate binds a new page to the same
 * EditMultiOutgoingLocationViewModel, turns it into an AndroidX fragment and commits it into
 * content_frame. Back navigation runs the base handling and then asks the view model to close
 * through CloseCommand.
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
    public class EditMultiOutgoingLocationView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // With no matching view model, the CloseCommand step is skipped and only the base back
            // behaviour applies.
            if (ViewModel is RenroFen.ViewModels.Projects.DistributionBoard.EditMultiOutgoingLocationViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // Checking CanExecute(null) first lets the command block its own execution, for
                // example while it is not ready.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new EditMultiOutgoingLocationPage();
            // The page shares this activity's view model, or gets null if the cast fails.
            page.ViewModel = ViewModel as RenroFen.ViewModels.Projects.DistributionBoard.EditMultiOutgoingLocationViewModel;
            var fragment = page.CreateSupportFragment(this);
            // The transaction is queued by Commit, and it needs content_frame from the popup_view
            // layout.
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
