using System;
using Android.App;
using Android.OS;
using Com.Batch.Android;
using MvvmCross;
using MvvmCross.ViewModels;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.Services;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// The launcher: it initializes the setup that the application made and runs the app start.
    /// The sign-in page also redirects back to it (see the intent filter in AndroidManifest.xml):
    /// it then hands the redirect URL to whoever waits for it in OpenIdRedirect. A tapped push notification
    /// opens it with its payload, whose deep link it hands to the deeplink service.
    /// </summary>
    [Activity(Name = "renrofen.droid.views.SplashScreenView", MainLauncher = true, Theme = "@style/Theme.AppCompat.Light.NoActionBar.FullScreen", NoHistory = true)]
    public class SplashScreenView : Activity
    {
        public static event EventHandler<OpenIdRedirectEventArgs> OpenIdRedirect;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var response = Intent?.Data?.ToString();
            if (response != null)
            {
                OpenIdRedirect?.Invoke(this, new OpenIdRedirectEventArgs(response));
                return;
            }

            // A tapped notification opens the launcher again while the app runs: it then comes back as it was.
            var isRunning = MainApplication.Setup.App != null;
            if (!isRunning)
            {
                Xamarin.Forms.Forms.Init(this, savedInstanceState);
                // The Forms application holds the app-wide resources that the pages look up, and a main
                // page whose height the popups start from.
                Xamarin.Forms.Application.Current = new Xamarin.Forms.Application { Resources = new GlobalResourceDictionary(), MainPage = new Xamarin.Forms.ContentPage() };
                MainApplication.Setup.PlatformInitialize(this);
                MainApplication.Setup.Initialize();
            }

            // The deep link of the tapped notification's payload, handled once the main screen shows.
            Mvx.IoCProvider.Resolve<IDeeplinkService>().PrepareDeeplink(BatchPushPayload.PayloadFromBundle(Intent?.Extras)?.Deeplink);
            if (isRunning)
                Finish();
            else
                Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
        }
    }
}
