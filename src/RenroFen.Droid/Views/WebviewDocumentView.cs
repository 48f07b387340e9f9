/*
 * Shows a remote document in a native Android WebView instead of a Forms page. OnViewModelSet
 * loads popup_view_transparent. OnCreate sets the allowed orientation, hides the action bar and
 * finds the webView in that layout. It then loads the view model's DocumentUrl through an online
 * document viewer address.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Java.IO;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Services;
using RenroFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WebView = Android.Webkit.WebView;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",  ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class WebViewDocumentView : MvxActivity
    {
        WebView _webView;

        /// <summary>
        /// Hides the base property with a typed one, and the getter returns null when the bound
        /// view model is another type.
        /// </summary>
        public new WebViewDocumentViewModel ViewModel
        {
            get => base.ViewModel as WebViewDocumentViewModel;
            set => base.ViewModel = value;
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.popup_view_transparent);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // On the desktop idiom the user may rotate freely, while every other idiom is held in
            // portrait.
            if (Device.Idiom == TargetIdiom.Desktop)
                RequestedOrientation = ScreenOrientation.FullUser;
            else
                RequestedOrientation = ScreenOrientation.Portrait;

            // ActionBar is used rather than SupportActionBar because this class derives from
            // MvxActivity, not BaseView.
            ActionBar.Hide();

            // The webView must exist in popup_view_transparent, so that layout has to be the
            // content view before this lookup.
            _webView = FindViewById<WebView>(Resource.Id.webView);
            _webView.Settings.JavaScriptEnabled = true;
            // A plain WebViewClient keeps links the page follows inside this view instead of
            // passing them to a browser app.
            _webView.SetWebViewClient(new WebViewClient());
            // DocumentUrl is encoded before it is appended to the viewer address.
            _webView.LoadUrl("https://docs.google.com/viewer?url=" + Android.Net.Uri.Encode(ViewModel.DocumentUrl));
        }
    }
}
