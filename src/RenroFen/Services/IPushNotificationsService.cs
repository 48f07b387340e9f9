/*
 * Reports whether push notifications are enabled and raises an event when those settings change.
 */
using System;

namespace RenroFen.Services
{
    public interface IPushNotificationsService
    {
        event EventHandler<EventArgs> NotificationSettingsChanged;
        bool ArePushNotificationsEnabled();
    }
}
