/*
 * Splits deeplink handling into a call that takes the link string and a parameterless asynchronous
 * handler.
 */
namespace RenroFen.Services
{
    public interface IDeeplinkService
    {
        bool IsAppInitialized { get; set; }

        void PrepareDeeplink(string deeplink);

        System.Threading.Tasks.Task HandleDeeplinkAsync();
    }
}
