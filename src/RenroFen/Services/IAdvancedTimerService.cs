/*
 * Disposable timer contract with an interval, an enabled flag, and init, start, stop.
 */
using System;

namespace RenroFen.Services
{
    public interface IAdvancedTimerService : IDisposable
    {
        bool IsTimerEnabled { get; }

        int Interval { get; set; }

        void InitTimer(int interval, EventHandler e);

        void StartTimer();

        void StopTimer();
    }
}
