/*
 * Shows the shared in-app web page full screen. OnViewModelSet, called inside base.OnCreate, sets
 * the BaseView layout, and OnCreate then replaces its frame with the page's support fragment. Back
 * runs the base handling, then the view model's close command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages;
using RenroFen.ViewModels;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Hosts the shared web view page that shows a link inside the app.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class WebViewView : BaseView
    {
        public override void OnBackPressed()
        {
            // After the base call, the command is skipped when the view model is not a
            // WebViewViewModel or has no close command. CanExecute is not checked.
            base.OnBackPressed();

            (ViewModel as WebViewViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // The cast gives null for a view model of another type, leaving the page without one.
            var currentPage = new WebViewPage { ViewModel = ViewModel as WebViewViewModel };
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, currentPage.CreateSupportFragment(this))
                                  .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
