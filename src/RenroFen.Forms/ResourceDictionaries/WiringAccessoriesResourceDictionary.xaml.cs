/*
 * Closes a swiped SwipeView after a fixed timeout by running a timer service resolved from the
 * MvvmCross container. Each new swipe stops and disposes the previous timer before starting
 * another, so the pending close follows the most recent swipe.
 */
using System;
using MvvmCross;
using RenroFen.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
        private const int ConstantResetSwipeTimeout = 3000;
        private IAdvancedTimerService _timerService;

        public WiringAccessoriesResourceDictionary()
        {  
            InitializeComponent();
        }

        private void SwipeView_SwipeStarted(Object swipeViewSender, SwipeStartedEventArgs swipeStartedEventArgs)
        {
            var swipeView = (SwipeView)swipeViewSender;
            if (_timerService != null)
            {
                _timerService.StopTimer();
                _timerService.Dispose();
            }
            _timerService = Mvx.IoCProvider.Resolve<IAdvancedTimerService>();
            // The lambda captures this swipeView, so the elapsed callback closes the view that
            // started this timer.
            _timerService?.InitTimer(ConstantResetSwipeTimeout, (sender, e) => { OnTimerElapsed(swipeView); });
            _timerService?.StartTimer();
        }

        private void OnTimerElapsed(SwipeView swipeView)
        {
            swipeView?.Close();
            // Stops the timer after the close; disposal waits until the next swipe replaces it.
            _timerService?.StopTimer();
        }
    }
}
