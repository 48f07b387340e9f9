/*
 * Opens a PDF file in another installed app through a FileProvider content URI and reports whether
 * a viewer was started. When no app can show PDFs it shows a localized alert and returns false.
 */
using Android.App;
using Android.Content;
using Android.Net;
using AndroidX.Core.Content;
using Java.IO;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Services;
using PackageManager = Android.Content.PM.PackageManager;

namespace RenroFen.Droid.Services
{
    public class DroidPDFService : IPDFService
    {
        private readonly IMvxAndroidCurrentTopActivity _currentActivity;
        private readonly Acr.UserDialogs.IUserDialogs _userDialogs;

        public DroidPDFService(IMvxAndroidCurrentTopActivity currentActivity)
        {
            _currentActivity = currentActivity;
            // Resolved from the IoC container at construction, so IUserDialogs must be registered
            // before this service is created.
            _userDialogs = Mvx.IoCProvider.Resolve<Acr.UserDialogs.IUserDialogs>();
        }

        public bool VisualizePDF(string filePath, string title)
        {
            if (_currentActivity.Activity == null)
            {
                return false;
            }

            PackageManager packageManager = _currentActivity.Activity.PackageManager;

            Intent intent = new Intent(Intent.ActionView);

            var file = new Java.IO.File(filePath);
            // The authority has to match a FileProvider declared by the app, or GetUriForFile
            // throws.
            var uri = FileProvider.GetUriForFile(_currentActivity.Activity, "com.braroren.renrofen.fileprovider", file);
            intent.SetDataAndType(uri, "application/pdf");
            // SetFlags replaces any existing flags; the read grant lets the viewer open the
            // content URI.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);

            if (intent.ResolveActivity(packageManager) != null)
            {
                _currentActivity.Activity.StartActivity(intent);
                return true;
            }
            else
            {
                _userDialogs.Alert(Message.Portable.Resources.AppResources.PdfServiceUnavailableViewerMessage, Message.Portable.Resources.AppResources.PdfServiceUnavailableViewerTitle);
            }

            return false;
        }
    }
}
