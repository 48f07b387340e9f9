/*
 * Declares a single call that returns a device label as a string.
 */
namespace RenroFen.Services
{
    public interface IDeviceLabelService
    {
        string GetDeviceLabel();
    }
}
