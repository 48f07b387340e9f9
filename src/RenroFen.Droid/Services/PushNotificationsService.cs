/*
 * Reports whether the app's notifications are enabled and raises NotificationSettingsChanged when
 * Android broadcasts a change to the app's blocked state.
 */
using System;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class PushNotificationsService : IPushNotificationsService
    {
        public PushNotificationsService()
        {
            // Android tells the app when the user turns its notifications off or on in the system settings.
            Application.Context.RegisterReceiver(new BlockStateReceiver(this), new IntentFilter(NotificationManager.ActionAppBlockStateChanged));
        }

        /// <summary>
        /// Raised without saying which way the setting changed; handlers call
        /// ArePushNotificationsEnabled to read the new state.
        /// </summary>
        public event EventHandler<EventArgs> NotificationSettingsChanged;

        public bool ArePushNotificationsEnabled()
        {
            // Reads the current system setting on each call; nothing is cached.
            return NotificationManagerCompat.From(Application.Context).AreNotificationsEnabled();
        }

        /// <summary>
        /// Holds the service so a broadcast can raise its event; each service instance registers
        /// one such receiver with the application context.
        /// </summary>
        private class BlockStateReceiver : BroadcastReceiver
        {
            private readonly PushNotificationsService _service;

            public BlockStateReceiver(PushNotificationsService service)
            {
                _service = service;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                _service.NotificationSettingsChanged?.Invoke(_service, EventArgs.Empty);
            }
        }
    }
}
