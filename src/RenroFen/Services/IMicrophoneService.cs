/*
 * Reports synchronously whether the microphone can be used.
 */
namespace RenroFen.Services
{
    public interface IMicrophoneService
    {
        bool CheckMicroAvailability();
    }
}
