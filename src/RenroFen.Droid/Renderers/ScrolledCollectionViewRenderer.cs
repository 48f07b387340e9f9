/*
 * Keeps ScrolledCollectionView.IsScrolling in step with native scrolling. The flag becomes true as
 * soon as the user starts dragging, and false 500 ms after scrolling settles to idle. Any later
 * scroll state change discards the pending timer first, so a new drag within that delay prevents
 * the reset.
 */
using Android.Content;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidCollectionView = AndroidX.RecyclerView.Widget.RecyclerView;
using XamarinCollectionView = Xamarin.Forms.CollectionView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.ScrolledCollectionView), typeof(RenroFen.Droid.Renderers.ScrolledCollectionViewRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class ScrolledCollectionViewRenderer : CollectionViewRenderer
    {
        private Timer _timer;

        public ScrolledCollectionViewRenderer(Context context) : base(context) {}

        public override void OnScrollStateChanged(int state)
        {
            // For example, going idle and then starting a new drag 200 ms later stops the timer
            // before it fires, so IsScrolling stays true.
            if (_timer != null)
            {
                _timer.Elapsed -= Timer_Elapsed;
                _timer.Stop();
                _timer = null;
            }

            // No (idling) vs Dragging
            if (state.Equals((int)ScrollState.Dragging))
            {
                ((RenroFen.Forms.CustomControls.ScrolledCollectionView)Element).IsScrolling = true;
            }
            else if (state.Equals((int)ScrollState.Idle))
            {
                // Both the constructor argument and Interval are 500 ms. AutoReset keeps its
                // default of true, so the reset repeats every 500 ms until the next scroll state
                // change.
                _timer = new Timer(500) { Interval = 500 };
                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            }
            base.OnScrollStateChanged(state);
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers raises Elapsed on a thread-pool thread, so the bindable property is
            // set through the main thread.
            Device.BeginInvokeOnMainThread(() =>
                ((RenroFen.Forms.CustomControls.ScrolledCollectionView)Element).IsScrolling = false);
        }
    }
}
