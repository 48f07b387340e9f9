/*
 * Android renderer for every Forms WebView. The native control is created with multiple-window
 * support off. Each newly attached element gets a CustomWebViewClient, a fixed user agent string
 * and a download listener. CustomWebViewClient calls RefreshCanGoBackForward after pages finish
 * and before non-PDF loads, keeping the element's CanGoBack and CanGoForward in step with the
 * native history.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using RenroFen.Forms.CustomControls;
using RenroFen.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenroFen.Droid.Listeners;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(RenroFen.Droid.Renderers.CustomWebViewRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        #region Fields

        private const string ConstantBrarorenReadyUserAgent = "BrarorenReady";
        #endregion

        public CustomWebViewRenderer(Context context)
            : base(context)
        {
        }

        #region Public methods

        /// <summary>
        /// Copies the native history state onto the element through IWebViewController, because
        /// those properties are not settable from outside the renderer otherwise.
        /// </summary>
        public void RefreshCanGoBackForward()
        {
            ((IWebViewController)Element).CanGoBack = Control.CanGoBack();
            ((IWebViewController)Element).CanGoForward = Control.CanGoForward();
        }

        #endregion

        #region Overrides

        protected override Android.Webkit.WebView CreateNativeControl()
        {
            var control = base.CreateNativeControl();
            control.Settings.SetSupportMultipleWindows(false);
            return control;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // NewElement is null when the renderer is being detached, and no control setup is
            // needed then.
            if (e.NewElement != null)
            {
                Control.SetWebViewClient(new CustomWebViewClient(this));

                // custom user agent
                Control.Settings.UserAgentString = ConstantBrarorenReadyUserAgent;
                Control.SetDownloadListener(new Listeners.DownloadListener(Context));
            }
        }
        #endregion
    }
}
