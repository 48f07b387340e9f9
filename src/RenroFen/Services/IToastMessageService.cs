/*
 * Shows a toast message described by a ToastMessageConfig.
 */
namespace RenroFen.Services
{
    public interface IToastMessageService
    {
        void ShowToastMessage(ToastMessageConfig toastMessageConfig);
    }
}
