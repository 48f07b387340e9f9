/*
 * Shows the shared post-request web page full screen. The BaseView layout is set during
 * base.OnCreate via OnViewModelSet, and OnCreate then puts the page's support fragment in that
 * layout's frame. Back runs the base handling and then the view model's close command.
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
    /// Hosts the shared web view page that posts a request to a partner's site.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class WebViewPostRequestView : BaseView
    {
        public override void OnBackPressed()
        {
            // The null-conditional chain after the base call skips the command when the view model
            // has another type or no close command. CanExecute is not consulted.
            base.OnBackPressed();

            (ViewModel as WebViewPostRequestViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // A view model that is not a WebViewPostRequestViewModel reaches the page as null.
            var currentPage = new WebViewPostRequestPage { ViewModel = ViewModel as WebViewPostRequestViewModel };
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
