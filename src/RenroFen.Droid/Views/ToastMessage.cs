using Google.Android.Material.Snackbar;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Services;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// A toast at the bottom of the top activity with the config's title and message, for its
    /// duration (3 s when none is given); a tap on it runs the config's action. Nothing is shown
    /// while no activity is on top.
    /// </summary>
    public class ToastMessage
    {
        private const int ConstantDefaultDuration = 3000;

        public void ShowToast(ToastMessageConfig config)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activity == null)
                return;

            var text = string.IsNullOrEmpty(config.Title) ? config.Message : config.Title + "\n" + config.Message;
            var snackbar = Snackbar.Make(activity.Window.DecorView, text ?? string.Empty, config.Duration ?? ConstantDefaultDuration);
            if (config.ToastAction != null)
                snackbar.View.Click += (sender, e) => config.ToastAction();

            snackbar.Show();
        }
    }
}
