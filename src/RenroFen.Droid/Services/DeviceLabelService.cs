/*
 * Builds a device label by joining the manufacturer and model with a single space.
 */
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class DeviceLabelService : IDeviceLabelService
    {
        public string GetDeviceLabel()
        {
            return $"{Android.OS.Build.Manufacturer} {Android.OS.Build.Model}";
        }
    }
}
