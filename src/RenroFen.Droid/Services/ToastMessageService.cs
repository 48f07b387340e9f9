/*
 * Shows a toast by handing the given configuration to a new ToastMessage on each call; no toast
 * object is kept between calls.
 */
using RenroFen.Droid.Views;
using RenroFen.Services;
using Xamarin.Forms;
using static Android.Resource;
using IMvxAndroidCurrentTopActivity = MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity;

namespace RenroFen.Droid.Services
{
    public class ToastMessageService : IToastMessageService
    {
        public void ShowToastMessage(ToastMessageConfig toastMessageConfig)
        {
            var toastMessage = new ToastMessage();
            toastMessage.ShowToast(toastMessageConfig);
        }
    }
}
