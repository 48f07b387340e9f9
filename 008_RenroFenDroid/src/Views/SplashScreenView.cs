using System;
using Android.App;
using Android.OS;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// The activity that the sign-in page redirects back to (see the intent filter in
    /// AndroidManifest.xml): it hands the redirect URL to whoever waits for it in OpenIdRedirect.
    /// </summary>
    [Activity(Name = "renrofen.droid.views.SplashScreenView", Theme = "@style/Theme.AppCompat.Light.NoActionBar.FullScreen", NoHistory = true)]
    public class SplashScreenView : Activity
    {
        public static event EventHandler<OpenIdRedirectEventArgs> OpenIdRedirect;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var response = Intent?.Data?.ToString();
            if (response != null)
                OpenIdRedirect?.Invoke(this, new OpenIdRedirectEventArgs(response));
        }
    }
}
