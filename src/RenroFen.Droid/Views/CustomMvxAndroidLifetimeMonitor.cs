using System.Threading.Tasks;
using Android.App;
using Android.OS;
using MvvmCross.Platforms.Android.Views;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// The lifetime monitor that also lets callers wait until the first activity has been created
    /// and so is the top activity.
    /// </summary>
    public class CustomMvxAndroidLifetimeMonitor : MvxAndroidLifetimeMonitor, ITopActivityAwaiter
    {
        private readonly TaskCompletionSource<bool> _topActivitySet = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task WaitUntilTopActivityIsSet()
        {
            return _topActivitySet.Task;
        }

        public override void OnCreate(Activity activity, Bundle eventArgs)
        {
            base.OnCreate(activity, eventArgs);
            _topActivitySet.TrySetResult(true);
        }
    }
}
