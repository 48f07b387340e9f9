using System;
using Android.App;
using Android.OS;
using MvvmCross;
using MvvmCross.ViewModels;
using RenroFen.Forms.ResourceDictionaries;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// The launcher: it initializes the setup that the application made and runs the app start.
    /// The sign-in page also redirects back to it (see the intent filter in AndroidManifest.xml):
    /// it then hands the redirect URL to whoever waits for it in OpenIdRedirect.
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

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // The Forms application holds the app-wide resources that the pages look up, and a main
            // page whose height the popups start from.
            Xamarin.Forms.Application.Current = new Xamarin.Forms.Application { Resources = new GlobalResourceDictionary(), MainPage = new Xamarin.Forms.ContentPage() };
            MainApplication.Setup.PlatformInitialize(this);
            MainApplication.Setup.Initialize();
            Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
        }
    }
}
