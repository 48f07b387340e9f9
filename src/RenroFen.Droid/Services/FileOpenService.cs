/*
 * Opens a file in whatever installed app handles its MIME type, sharing it through a FileProvider
 * content URI with read permission.
 */
using System;
using Android.Content;
using AndroidX.Core.Content;
using MvvmCross.Platforms.Android;
using RenroFen.Services;
using PackageManager = Android.Content.PM.PackageManager;

namespace RenroFen.Droid.Services
{
    public class FileOpenService : IFileOpenService
    {
        private IMvxAndroidCurrentTopActivity _currentActivity;

        public FileOpenService(IMvxAndroidCurrentTopActivity currentActivity)
        {
            _currentActivity = currentActivity;
        }

        public void Open(string filePath, string mimeType)
        {
            // Uses the current top activity without a null check, so a top activity must exist
            // when Open is called.
            PackageManager packageManager = _currentActivity.Activity.PackageManager;

            Intent intent = new Intent(Intent.ActionView);

            var file = new Java.IO.File(filePath);
            var uri = FileProvider.GetUriForFile(_currentActivity.Activity, "com.braroren.renrofen.fileprovider", file);
            intent.SetDataAndType(uri, mimeType);
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);

            if (intent.ResolveActivity(packageManager) != null)
            {
                _currentActivity.Activity.StartActivity(intent);
            }
            else
            {
                // Unlike the PDF service, a missing handler reaches the caller as an exception
                // rather than a dialog.
                throw new Exception("cannot handle intent");
            }
        }
    }
}
