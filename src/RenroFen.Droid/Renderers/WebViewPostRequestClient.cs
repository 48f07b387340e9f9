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

namespace RenroFen.Droid.Renderers
{
    /// <summary>
    /// Client that makes a load of the catalogue's first page go back out as the POST request, and
    /// that clears history there.
    /// </summary>
    public class WebViewPostRequestClient : FormsWebViewClient
    {
        private const string ConstantElbridgeFirstPageUrl = "interface.elbridge2.itek.de";
        private readonly WebViewPostRequestRenderer _webViewPostRequestRenderer;
        /// <summary>
        /// Starts true so that the first load of the first page goes ahead without re-posting.
        /// </summary>
        private bool _firstLoad = true;

        public WebViewPostRequestClient(WebViewPostRequestRenderer webViewPostRequestRenderer) : base(webViewPostRequestRenderer)
        {
            _webViewPostRequestRenderer = webViewPostRequestRenderer;
        }

        #region Overrides

        public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
        {
            //If url contains defined url, app load first page where you can find all data. In this part loaded url stops loading, 
            //because defined string shows that page is successfully loaded. Inner variable "firstLoad" is changed to true that that post request part isn't triggered.
            if (url.Contains(ConstantElbridgeFirstPageUrl) && !_firstLoad)
            {
                view.StopLoading();
                _firstLoad = true;
                _webViewPostRequestRenderer.SendPostRequest();
            }
            //In this if clause variable "firstLoad" is changed to false that post request part is triggered one more time
            //because single post request just above is not stops loading - it triggers infinity loop.
            else if (url.Contains(ConstantElbridgeFirstPageUrl) && _firstLoad)
            {
                _firstLoad = false;
                base.OnPageStarted(view, url, favicon);
            }
            else
                base.OnPageStarted(view, url, favicon);
        }


        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {

            //In this part clear history blocks go back option after load first root page of Elbridge
            if (url.Contains(ConstantElbridgeFirstPageUrl))
            {
                // History is cleared on the first page so back navigation cannot return past it.
                view.ClearHistory();
            }
            base.OnPageFinished(view, url);
        }
        #endregion
    }
}
