/*
 * Returns a device identifier, cached in a field after the first non-blank result: the hardware
 * serial first, then the Android ID when the serial lookup fails or reports "unknown".
 */
using System;
using Android.App;
using Plugin.CurrentActivity;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class DeviceIdService : IDeviceIdService
    {
        private string _id;

        public string GetDeviceId()
        {
            if (!string.IsNullOrWhiteSpace(_id))
            {
                return _id;
            }

            try
            {
                _id = Android.OS.Build.Serial;
            }
            catch (Exception ex)
            {
                _id = "unknown";
                Logger.AddError(ex, "Unable to get id");
            }

            // Reached both when Build.Serial threw and when it returned "unknown"; if this lookup
            // also fails the value stays "unknown", which is not blank and so is cached for later
            // calls.
            if (_id == "unknown")
            {
                try
                {
                    var context = CrossCurrentActivity.Current.Activity ?? Application.Context;
                    _id = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Unable to get id");
                }
            }

            return _id;
        }
    }
}
