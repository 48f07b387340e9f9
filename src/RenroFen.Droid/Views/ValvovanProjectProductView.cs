/*
 * Shows the Forms ValvovanProjectProductPage as a fragment inside this activity. OnViewModelSet
 * applies popup_view. OnCreate hides the support action bar, gives a new page the activity's
 * ValvovanProjectProductViewModel and commits it into content_frame. On back, the base handling
 * runs and then CloseCommand, so the view model can react to the page closing.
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
using RenroFen.Forms.Pages.Catalog;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Hosts the Forms ValvovanProjectProductPage as a popup; orientation and screen size changes are
    /// handled in place, so the page is not rebuilt on rotation.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat",  ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ValvovanProjectProductView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // If the view model is null or of a different type, the back press falls through with
            // only the base behaviour.
            if (ViewModel is RenroFen.ViewModels.Catalog.ValvovanProjectProductViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // The guard skips Execute when the command is absent or CanExecute(null) returns
                // false.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new ValvovanProjectProductPage();
            // The page is bound to the same view model this activity received, or to null when the
            // as cast does not match.
            page.ViewModel = ViewModel as RenroFen.ViewModels.Catalog.ValvovanProjectProductViewModel;
            var fragment = page.CreateSupportFragment(this);
            // The page is converted with CreateSupportFragment so the support fragment manager can
            // host it.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.content_frame, fragment)
                .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // This sets the popup_view layout that OnCreate's transaction expects to find
            // content_frame in.
            SetContentView(Resource.Layout.popup_view);
        }
    }
}
