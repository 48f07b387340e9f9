/*
 * Shows a tip dialog over the current MvvmCross top activity. It inflates a layout, fills in the
 * title, subtitle, SVG image and button text, and closes the dialog when the button is clicked.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using DataLayer.Portable.Infrastructure;
using FFImageLoading.Views;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Droid.Extensions;
using RenroFen.Services;
using System.IO;

namespace RenroFen.Droid.Services
{
    public class ImageTipDialogService : IImageTipDialogService
    {
        private ILocalImageService _localImageService;
        /// <summary>
        /// Replaced on every ShowDialog call. The button handler dismisses whatever dialog this
        /// field holds at click time.
        /// </summary>
        private AlertDialog _alertDialog;

        public ImageTipDialogService()
        {
            _localImageService = Mvx.GetSingleton<ILocalImageService>();
        }

        public void ShowDialog(string title, string subtitle, string svgPath, string buttonTitle)
        {
            IMvxAndroidCurrentTopActivity mvxTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

            AlertDialog.Builder builder = new AlertDialog.Builder(mvxTopActivity.Activity);

            View view = LayoutInflater.From(mvxTopActivity.Activity).Inflate(Resource.Layout.imagetip_dialog_layout, null);

            // Set the title
            TextView txtTitle = (TextView)view.FindViewById(Resource.Id.txtImageTipDialogTitle);
            TextView txtSubTitle = (TextView)view.FindViewById(Resource.Id.txtImageTipDialogSubTitle);

            txtTitle.Text = title;
            txtSubTitle.Text = subtitle;

            ImageViewAsync img = (ImageViewAsync)view.FindViewById(Resource.Id.imgImageTipDialog);
            img.LoadSvg(svgPath);

            Button buttonOk = (Button)view.FindViewById(Resource.Id.buttonImageTipDialog);
            buttonOk.Text = buttonTitle;

            builder.SetView(view);
            // Created before the click handler is attached, so the handler has a dialog to
            // dismiss.
            _alertDialog = builder.Create();

            buttonOk.Click += (sender, e) =>
            {
                _alertDialog.Dismiss();
            };

            _alertDialog.Show();

            // Clears the default dialog window background so only the inflated layout's own
            // background shows.
            _alertDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
        }
    }
}
