/*
 * Declares a single call that returns a device identifier as a string.
 */
namespace RenroFen.Services
{
    public interface IDeviceIdService
    {
        string GetDeviceId();
    }
}
