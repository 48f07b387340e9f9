/*
 * Opens a URL in whichever installed app handles a view intent, started from the current top
 * activity. Null or scheme-less input is ignored, and a missing handler is swallowed.
 */
using Android.App;
using Android.Content;
using Android.Net;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Plugin.CurrentActivity;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class OpenLinkService : IOpenLinkService
    {
        public void TryOpenWebLink(string url)
        {
            var uri = Uri.Parse(url ?? string.Empty);

            // Null becomes an empty string, and a bare host name has no scheme, so both return
            // without opening anything.
            if (string.IsNullOrEmpty(uri.Scheme))
            {
                return;
            }

            var intent = new Intent(Intent.ActionView, uri);
            try
            {
                GetTopActivity().StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                // No installed app handles this link; nothing is opened.
            }
        }

        /// <summary>
        /// Prefers the MvvmCross top activity and falls back to the CurrentActivity plugin when
        /// MvvmCross reports none.
        /// </summary>
        private Activity GetTopActivity()
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (activity == null)
            {
                activity = CrossCurrentActivity.Current.Activity;
            }

            return activity;
        }
    }
}
