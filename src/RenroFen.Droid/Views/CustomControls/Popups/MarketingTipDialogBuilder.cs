/*
 * Builds, without showing it, an AlertDialog for a marketing tip from an inflated popup layout
 * whose wait title and subtitle always get localized text. With a tip, its title, description and
 * optional local image are filled in, and empty parts are hidden. Without one, the popup turns
 * into a plain progress spinner. The image path comes from a lazily resolved ILocalImageService,
 * and the file is loaded as SVG or decoded as a bitmap depending on its extension.
 */
using System;
using System.IO;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using FFImageLoading.Views;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Droid.Extensions;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
    public static class MarketingTipDialogBuilder
    {
        /// <summary>
        /// Resolved on the first tip that has an image name, then reused by every later call
        /// because the class is static.
        /// </summary>
        private static ILocalImageService _localImageService;

        public static AlertDialog BuildMarketingTipDialog(IMarketingTip marketingTip)
        {
            // The current top activity is the context for both the builder and the inflater, so
            // the dialog belongs to whichever screen is in front at call time.
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            var builder = new AlertDialog.Builder(topActivity.Activity);

            var view = LayoutInflater.From(topActivity.Activity)
                              .Inflate(Resource.Layout.partial_popup_wait_marketing_tip, null);

            var waitTitle = view.FindViewById<TextView>(Resource.Id.WaitTitleTextView);
            var waitSubTitle = view.FindViewById<TextView>(Resource.Id.WaitSubTitleTextView);
            var waitLayout = view.FindViewById<LinearLayout>(Resource.Id.WaitLayout);

            waitTitle.Text = Message.Portable.Resources.AppResources.MarketingTipTitleGenerating;
            waitSubTitle.Text = Message.Portable.Resources.AppResources.MarketingTipSubTitleWait;

            // With a tip, the wait views keep the state the layout inflates them with and only the
            // tip content is changed; the else branch handles a null tip.
            if (marketingTip != null)
            {
                var title = view.FindViewById<TextView>(Resource.Id.TitleTextView);
                var image = view.FindViewById<ImageViewAsync>(Resource.Id.TipImage);
                var description = view.FindViewById<TextView>(Resource.Id.DescriptionTextView);

                var components = new TextView[] { title, description };

                title.Text = marketingTip.Title;
                description.Text = marketingTip.Description;

                // Hides each of the two text views whose text ended up null or empty, e.g. a tip
                // with only a description shows no blank title row.
                foreach (var textView in components)
                {
                    if (string.IsNullOrEmpty(textView.Text)) textView.Visibility = ViewStates.Gone;
                }

                // An empty image name leaves the image view as the layout defines it; a name whose
                // file is not on disk hides the view instead.
                if (!string.IsNullOrEmpty(marketingTip.ImageFileName))
                {
                    if (_localImageService == null) _localImageService = Mvx.IoCProvider.Resolve<ILocalImageService>();
                    // The path is built from the tip's file name and the service's MarketingTip
                    // value, and is then checked on disk.
                    var fileName = _localImageService.GetFileName(marketingTip.ImageFileName, _localImageService.MarketingTip);

                    if (File.Exists(fileName))
                    {
                        // The extension is compared lower-cased, so "tip.SVG" also goes through
                        // the SVG loader.
                        if (fileName.ToLower().EndsWith(".svg"))
                        {
                            image.LoadFileSvg(fileName);
                        }
                        else
                        {
                            Bitmap bitmap = BitmapFactory.DecodeFile(fileName);
                            image.SetImageBitmap(bitmap);
                        }
                    }
                    else
                    {
                        image.Visibility = ViewStates.Gone;
                    }
                }
            }
            else
            {
                // With no tip, the Lottie animation and the wait texts are hidden and only the
                // progress bar is shown.
                view.FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.loadingAnimation).Visibility =
                    ViewStates.Gone;
                view.FindViewById<ProgressBar>(Resource.Id.WaitProgressBar).Visibility = ViewStates.Visible;
                waitLayout.Visibility = ViewStates.Gone;
            }

            builder.SetView(view);

            // The dialog is only created here; the caller decides when to show it.
            return builder.Create();
        }
    }
}
