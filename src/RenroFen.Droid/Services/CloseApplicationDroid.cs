/*
 * Finishes the top activity together with the activities below it in its task, then ends the
 * process with exit code 0.
 */
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class CloseApplicationDroid : ICloseApplication
    {
        public void CloseApplication()
        {
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            topActivity.Activity.FinishAffinity();
            Java.Lang.JavaSystem.Exit(0);
        }
    }
}
