/*
 * Renders WebViewPostRequest on Android. When an element is attached, it installs a
 * WebViewPostRequestClient and immediately loads PostUrl, as a plain load when PostData is empty
 * or as a POST whose body is PostData encoded in UTF-8. SendPostRequest is public so
 * WebViewPostRequestClient can repeat the request. As in CustomWebViewRenderer, the native control
 * is created with multiple windows disabled.
 */
using System.Security.Cryptography.X509Certificates;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using RenroFen.Forms.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenroFen.Droid.Listeners;
using Android.OS;
using System.Text;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.WebViewPostRequest), typeof(RenroFen.Droid.Renderers.WebViewPostRequestRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class WebViewPostRequestRenderer : WebViewRenderer
    {
        public WebViewPostRequestRenderer(Context context) : base(context)
        {
        }

        #region Public methods
        public void SendPostRequest()
        {
            // Without an attached element there is nothing to read the URL from, so no load is
            // issued.
            if (Element != null)
            {
                //Get the Model and cast it to the WebViewPostRequest type
                var webViewPostRequest = Element as WebViewPostRequest;

                //If PostData is empty load PostUrl directly, otherwise post the data to it
                if (string.IsNullOrEmpty(webViewPostRequest.PostData))
                {
                    Control.LoadUrl(webViewPostRequest.PostUrl);
                }
                else
                {
                    // The body is sent as raw UTF-8 bytes. For example, "a=1&b=2" becomes 7 bytes.
                    // WebView.PostUrl posts it as form-encoded data.
                    byte[] post = Encoding.UTF8.GetBytes(webViewPostRequest.PostData);
                    Control.PostUrl(webViewPostRequest.PostUrl, post);
                }
            }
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

            if (e.NewElement != null)
            {
                // The client is installed before the first request, so it already sees the first
                // page start.
                Control.SetWebViewClient(new WebViewPostRequestClient(this));
                SendPostRequest();
            }
        }

        #endregion
    }
}
