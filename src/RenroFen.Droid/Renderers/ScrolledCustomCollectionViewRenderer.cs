/*
 * Reports scrolling on a ScrolledCustomCollectionView through its IsScrolling property. A drag
 * sets the property to true at once. Reaching idle starts a 500 ms timer that sets it back to
 * false. Every state change first drops the pending timer.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using System.Timers;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.ScrolledCustomCollectionView), typeof(RenroFen.Droid.Renderers.ScrolledCustomCollectionViewRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class ScrolledCustomCollectionViewRenderer : CollectionViewRenderer
    {
        private Timer _timer;

        public ScrolledCustomCollectionViewRenderer(Context context) : base(context)
        {
        }

        public override void OnScrollStateChanged(int state)
        {
            // Cancelling first means only the most recent idle period can clear the flag. A
            // settling state cancels the timer and starts nothing.
            if (_timer != null)
            {
                _timer.Elapsed -= Timer_Elapsed;
                _timer.Stop();
                _timer = null;
            }

            // No (idling) vs Dragging
            if (state.Equals((int)ScrollState.Dragging))
            {
                ((Forms.CustomControls.ScrolledCustomCollectionView)Element).IsScrolling = true;
            }
            else if (state.Equals((int)ScrollState.Idle))
            {
                // The timer keeps AutoReset's default of true, so it fires every 500 ms until the
                // next state change removes it.
                _timer = new Timer(500) { Interval = 500 };
                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            }
            base.OnScrollStateChanged(state);
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed arrives off the UI thread, and the element's property is set on the main
            // thread instead.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                ((Forms.CustomControls.ScrolledCustomCollectionView)Element).IsScrolling = false);
        }
    }
}
