using System;
using System.Timers;
using RenroFen.Services;
using Xamarin.Forms;

namespace RenroFen.Droid.Services
{
    /// <summary>
    /// A repeating timer: Interval is in milliseconds and each tick runs the handler on the main
    /// thread, until StopTimer.
    /// </summary>
    public class AdvancedTimerService : IAdvancedTimerService
    {
        private readonly Timer _timer = new Timer { AutoReset = true };
        private EventHandler _tick;

        public AdvancedTimerService()
        {
            _timer.Elapsed += (sender, e) => Device.BeginInvokeOnMainThread(() => _tick?.Invoke(this, EventArgs.Empty));
        }

        public bool IsTimerEnabled => _timer.Enabled;

        public int Interval
        {
            get => (int)_timer.Interval;
            set => _timer.Interval = value;
        }

        public void InitTimer(int interval, EventHandler e)
        {
            Interval = interval;
            _tick = e;
        }

        public void StartTimer() => _timer.Start();

        public void StopTimer() => _timer.Stop();

        public void Dispose() => _timer.Dispose();
    }
}
