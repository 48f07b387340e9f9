using System;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Java.Lang;

namespace RenroFen.Droid.Listeners
{
    /// <summary>
    /// Sends WebView downloads to the activity that handles the URL, so the file is not saved by
    /// this app.
    /// </summary>
    public class DownloadListener : Java.Lang.Object, Android.Webkit.IDownloadListener
    {
        private Context _context;
        public DownloadListener(Context context)
        {
            _context = context;
        }

        public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(url);
            Intent intent = new Intent(Intent.ActionView, uri);
            // The context must be able to start an activity; a URL that no app can handle is
            // ignored here.
            try
            {
                _context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
            }
        }
    }
}
