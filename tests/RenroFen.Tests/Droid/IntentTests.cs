/*
 * Passes Android intents through the test ActivityThread. Opening a file sends a typed intent to
 * another app. A sign-in through ChromeCustomTabsBrowser sends the authorize address out of the
 * app and completes only when the app's callback address comes back as a view intent. Setup is
 * initialized on a fresh IoC container and a screen is started first, so the services have a top
 * activity to use.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using IdentityModel.OidcClient.Browser;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android;
using RenroFen.Droid;
using RenroFen.Droid.Services;
using RenroFen.Droid.Views;
using Xunit;

namespace RenroFen.Tests.Droid
{
    [Collection("Mvx")]
    public class IntentTests
    {
        [Fact]
        public async Task AFileOpensInAnotherAppAndTheSignInRedirectReachesTheActivityOfTheManifestsFilter()
        {
            Mvx.IoCProvider = new MvxIoCContainer();
            new Setup().InitializePrimary();
            ActivityThread.StartActivity(null, new Intent(null, typeof(StartTests.Screen)));

            // The intent that leaves the app carries the MIME type given to Open.
            new FileOpenService(Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()).Open(Path.Combine(Path.GetTempPath(), "list.csv"), "text/csv");
            Assert.Equal("text/csv", ActivityThread.OutsideIntents.Last().Type);

            var browser = new ChromeCustomTabsBrowser();
            var options = new BrowserOptions("http://127.0.0.1/authorize", "com.braroren.renrofen:/oidc/login");
            // InvokeAsync is not awaited here; its task stays pending until the redirect arrives.
            var signIn = browser.InvokeAsync(options);
            // The authorize address becomes the Data of the last intent sent out of the app.
            Assert.Equal("http://127.0.0.1/authorize", ActivityThread.OutsideIntents.Last().Data.ToString());
            // The browser redirects to the app's callback address.
            ActivityThread.StartActivity(null, new Intent(Intent.ActionView, Android.Net.Uri.Parse("com.braroren.renrofen:/oidc/login?code=1")));

            // The callback intent is expected to bring up SplashScreenView.
            Assert.IsType<SplashScreenView>(ActivityThread.Top);
            // The five-second delay keeps the test from hanging; the sign-in task has to finish
            // first.
            Assert.Same(signIn, await Task.WhenAny(signIn, Task.Delay(5000)));
            Assert.Equal("com.braroren.renrofen:/oidc/login?code=1", signIn.Result.Response);

            // A sign-in started again after the user left the first is completed once by the redirect.
            _ = browser.InvokeAsync(options);
            // Only this latest task is checked, and it has to receive the code=2 response from the
            // redirect below.
            signIn = browser.InvokeAsync(options);
            ActivityThread.StartActivity(null, new Intent(Intent.ActionView, Android.Net.Uri.Parse("com.braroren.renrofen:/oidc/login?code=2")));
            Assert.Same(signIn, await Task.WhenAny(signIn, Task.Delay(5000)));
            Assert.Equal("com.braroren.renrofen:/oidc/login?code=2", signIn.Result.Response);
        }
    }
}
