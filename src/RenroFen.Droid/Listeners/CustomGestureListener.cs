/*
 * Raises left and right swipe events from GestureDetector scroll callbacks. When the framework
 * supplies no first event, it uses the down event recorded by OnDown instead.
 */
using System;
using Android.Views;

namespace RenroFen.Droid.Listeners
{
    public class CustomGestureListener : GestureDetector.SimpleOnGestureListener
    {
        /// <summary>
        /// Compared with the scroll delta of a single callback, not the total drag distance, so one
        /// long drag can raise several swipe events.
        /// </summary>
        const int ConstSwipeThreshold = 20;

        public event EventHandler OnSwipeLeft;
        public event EventHandler OnSwipeRight;

        MotionEvent mLastOnDownEvent = null;

        public override bool OnDown(MotionEvent e)
        {
            mLastOnDownEvent = e;
            // Returning true lets GestureDetector go on delivering the rest of the gesture,
            // including OnScroll.
            return true;
        }

        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            if (e1 == null)
                e1 = mLastOnDownEvent;

            if (Math.Abs(distanceX) > ConstSwipeThreshold)
            {
                // Swiped left
                if (distanceX < 0)
                {
                    OnSwipeLeft?.Invoke(this, null);
                }
                // Swiped right
                else
                {
                    OnSwipeRight?.Invoke(this, null);
                }
            }

            return base.OnScroll(e1, e2, distanceX, distanceY);
        }
    }
}
