/*
 * WebView client that CustomWebViewRenderer attaches. It reports page progress back to the Forms
 * element and diverts PDF links. When a page finishes, it writes the page title into
 * GenericWebView.PageTitle, raises Navigated with a Success result, and refreshes the back and
 * forward flags. When a link is requested, any URL containing ".pdf" raises Navigating and is kept
 * out of the native WebView. Other URLs refresh the flags and follow the default loading
 * behaviour.
 */
using Android.Webkit;
using System;
using System.Text.RegularExpressions;
using Uri = System.Uri;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenroFen.Forms.CustomControls;

namespace RenroFen.Droid.Renderers
{
    public class CustomWebViewClient : WebViewClient
    {
        private readonly CustomWebViewRenderer _customWebViewRenderer;

        internal CustomWebViewClient(CustomWebViewRenderer customWebViewRenderer)
        {
            _customWebViewRenderer = customWebViewRenderer;
        }

        #region Overrides

        /// <summary>
        /// When the title is an absolute URL, typically because the page has no title of its own,
        /// PageTitle is set to an empty string. Otherwise the title text is copied.
        /// </summary>
        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // Set PageTitle property
            if (Uri.IsWellFormedUriString(view.Title, UriKind.Absolute))
            {
                ((IElementController)_customWebViewRenderer.Element).SetValueFromRenderer(GenericWebView.PageTitleProperty, string.Empty);
            }
            else
            {
                ((IElementController)_customWebViewRenderer.Element).SetValueFromRenderer(GenericWebView.PageTitleProperty, view.Title);
            }

            // Send WebNavigatedEventArgs
            var urlWebViewSource = new UrlWebViewSource { Url = url };
            var args = new WebNavigatedEventArgs(WebNavigationEvent.NewPage, urlWebViewSource, url, WebNavigationResult.Success);
            ((IWebViewController)_customWebViewRenderer.Element).SendNavigated(args);

            // Refresh
            _customWebViewRenderer.RefreshCanGoBackForward();
        }

        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
        {
            var isPdfFile = Regex.IsMatch(request.Url.ToString(), Regex.Escape(".pdf"), RegexOptions.IgnoreCase);
            if (!isPdfFile)
            {
                _customWebViewRenderer.RefreshCanGoBackForward();
                return base.ShouldOverrideUrlLoading(view, request);
            }

            var uri = request.Url.ToString();

            // Send WebNavigatingEvent
            var urlWebViewSource = new UrlWebViewSource { Url = uri };
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, urlWebViewSource, uri);
            ((IWebViewController)_customWebViewRenderer.Element).SendNavigating(args);
            // Returning true cancels the native load, so only the Navigating handlers on the Forms
            // side see the PDF URL.
            return true;
        }
        #endregion
    }
}
