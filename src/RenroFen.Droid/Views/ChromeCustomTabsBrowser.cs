/*
 * Lets the OpenID client sign in through a Chrome Custom Tab. InvokeAsync opens the start URL and
 * returns a task that stays pending until SplashScreenView raises OpenIdRedirect, whose response
 * then completes the task as a success. The pending TaskCompletionSource is the shared state: each
 * InvokeAsync replaces it, the redirect handler completes it, and TryCancel cancels and drops it.
 * The handler detaches itself, so only the first redirect after a launch is used.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using AndroidX.Browser.CustomTabs;
using IdentityModel.OidcClient.Browser;
using Plugin.CurrentActivity;
using RenroFen.Services;
using System.Threading.Tasks;
using Xamarin.Essentials;

// OpenIdService takes its browser from Xamarin.Forms' DependencyService.
[assembly: Xamarin.Forms.Dependency(typeof(RenroFen.Droid.Views.ChromeCustomTabsBrowser))]

namespace RenroFen.Droid.Views
{
    public class ChromeCustomTabsBrowser : IBrowser, IBrowserCancel
    {
        private TaskCompletionSource<BrowserResult> _browserTaskCompletionSource;

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, System.Threading.CancellationToken cancellationToken = default)
        {
            _browserTaskCompletionSource = new TaskCompletionSource<BrowserResult>();

            // Removing the handler before adding it keeps at most one subscription. A second copy
            // of the handler would call SetResult on a task that is already completed, and that
            // call throws.
            SplashScreenView.OpenIdRedirect -= SplashScreenView_OpenIdRedirect;
            SplashScreenView.OpenIdRedirect += SplashScreenView_OpenIdRedirect;

            var customTabsIntent = new CustomTabsIntent.Builder()
                .SetToolbarColor((int)Color.Rgb(52, 152, 219))
                .SetShowTitle(false)
                .EnableUrlBarHiding()
                .Build();

            // This fixes Error: Calling startActivity() from outside of an Activity context requires
            // the FLAG_ACTIVITY_NEW_TASK flag.
            Context activity = CrossCurrentActivity.Current.Activity;
            if (activity == null)
            {
                activity = Platform.AppContext;
                customTabsIntent.Intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            }
            else
                customTabsIntent.Intent.SetFlags(ActivityFlags.NoHistory);

            customTabsIntent.LaunchUrl(activity, Uri.Parse(options.StartUrl));

            // The task is returned without awaiting the launch. It completes only from the
            // redirect handler or from TryCancel.
            return _browserTaskCompletionSource.Task;
        }

        public void TryCancel()
        {
            SplashScreenView.OpenIdRedirect -= SplashScreenView_OpenIdRedirect;

            if (_browserTaskCompletionSource != null)
            {
                _browserTaskCompletionSource.TrySetCanceled();
                _browserTaskCompletionSource = null;
            }
        }

        private void SplashScreenView_OpenIdRedirect(object sender, OpenIdRedirectEventArgs e)
        {
            SplashScreenView.OpenIdRedirect -= SplashScreenView_OpenIdRedirect;

            _browserTaskCompletionSource.SetResult(new BrowserResult() { ResultType = BrowserResultType.Success, Response = e.Response});
        }
    }
}
