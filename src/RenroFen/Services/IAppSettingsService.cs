/*
 * Contract with one operation that opens the app's settings.
 */
namespace RenroFen.Services
{
    public interface IAppSettingsService
    {
        void OpenAppSettings();
    }
}
