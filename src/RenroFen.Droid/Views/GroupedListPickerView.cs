/*
 * Displays the Forms GroupedListPickerPage within an Android activity. The popup_view layout is
 * set in OnViewModelSet. OnCreate creates the page, passes it this activity's
 * GroupedListPickerViewModel and loads it into content_frame through a support fragment
 * transaction. A back press triggers the base handling and then the view model's CloseCommand, if
 * one is set and can run.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Forms.Pages.Options;
using MvvmCross.Forms.Views;
using MvvmCross;
using AndroidX.Fragment.App;
using Xamarin.Forms.Platform.Android;
using MvvmCross.Presenters;
using RenroFen.Droid.Services;
using RenroFen.Services;
using MvvmCross.Navigation;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",  ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class GroupedListPickerView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // When the view model is not a GroupedListPickerViewModel, no close command is
            // attempted.
            if (ViewModel is RenroFen.ViewModels.Options.GroupedListPickerViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // Both the null check and CanExecute(null) must pass before Execute runs.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new GroupedListPickerPage();
            // The page and this activity share one view model instance, which is null if the cast
            // fails.
            page.ViewModel = ViewModel as RenroFen.ViewModels.Options.GroupedListPickerViewModel;
            var fragment = page.CreateSupportFragment(this);
            // The replacement is scheduled by Commit into content_frame, which the popup_view
            // layout is expected to contain.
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
