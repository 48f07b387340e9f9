/*
 * Wraps the Forms DownloadsPage as a fragment inside this activity. OnViewModelSet sets
 * popup_view. OnCreate hides the support action bar, gives the page the activity's
 * DownloadsViewModel and replaces content_frame with the page's fragment. OnBackPressed calls the
 * base method and then runs CloseCommand when it exists and can execute.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Forms.Pages;
using MvvmCross.Forms.Views;
using MvvmCross;
using AndroidX.Fragment.App;
using Xamarin.Forms.Platform.Android;
using MvvmCross.Presenters;
using RenroFen.Droid.Services;
using RenroFen.Services;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DownloadsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // For a view model that is not a DownloadsViewModel, nothing beyond the base back
            // handling happens.
            if (ViewModel is RenroFen.ViewModels.DownloadsViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // The null check and CanExecute guard keep Execute from running on a missing or
                // disabled command.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new DownloadsPage();
            // Binding the page to this activity's view model keeps both views working on the same
            // state.
            page.ViewModel = ViewModel as RenroFen.ViewModels.DownloadsViewModel;
            var fragment = page.CreateSupportFragment(this);
            // The fragment goes into content_frame, which has to be present in the layout set by
            // OnViewModelSet.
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
