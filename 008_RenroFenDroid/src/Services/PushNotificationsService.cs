using System;
using Android.App;
using AndroidX.Core.App;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class PushNotificationsService : IPushNotificationsService
    {
        public event EventHandler<EventArgs> NotificationSettingsChanged;

        public bool ArePushNotificationsEnabled()
        {
            // This reads the system notification switch for this app on every call, with no
            // caching.
            return NotificationManagerCompat.From(Application.Context).AreNotificationsEnabled();
        }
    }
}
