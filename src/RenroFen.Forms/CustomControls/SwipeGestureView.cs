/*
 * Wraps content so that it raises its own Tapped, SwipeLeft and SwipeRight events, with this view
 * as the sender. Taps are detected on every platform. Swipe recognizers are attached only on iOS.
 * On other platforms the swipe events fire only when OnSwipeLeft or OnSwipeRight is called from
 * outside. Handlers may therefore receive either SwipedEventArgs or null as their event arguments.
 */
using System;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class SwipeGestureView : ContentView
    {
        public SwipeGestureView()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TapGesture_Tapped;
            GestureRecognizers.Add(tapGestureRecognizer);

            // On other platforms no swipe recognizer exists here, so the public OnSwipe methods
            // are the only path that raises the swipe events.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var swipeGestureLeft = new SwipeGestureRecognizer
                {
                    Direction = SwipeDirection.Left,
                };
                swipeGestureLeft.Swiped += SwipeGesture_SwipedLeft;

                var swipeGestureRight = new SwipeGestureRecognizer
                {
                    Direction = SwipeDirection.Right,
                };
                swipeGestureRight.Swiped += SwipeGesture_SwipedRight;

                GestureRecognizers.Add(swipeGestureLeft);
                GestureRecognizers.Add(swipeGestureRight);
            }
        }

        public event EventHandler<EventArgs> Tapped;
        public event EventHandler SwipeLeft;
        public event EventHandler SwipeRight;

        private void TapGesture_Tapped(object sender, EventArgs e)
        {
            Tapped?.Invoke(this, e);
        }

        /// <summary>
        /// Passes null event arguments, so SwipeLeft handlers must not rely on e.
        /// </summary>
        public void OnSwipeLeft()
        {
            SwipeLeft?.Invoke(this, null);
        }

        /// <summary>
        /// Passes null event arguments, just like OnSwipeLeft.
        /// </summary>
        public void OnSwipeRight()
        {
            SwipeRight?.Invoke(this, null);
        }

        private void SwipeGesture_SwipedLeft(object sender, SwipedEventArgs e)
        {
            SwipeLeft?.Invoke(this, e);
        }

        private void SwipeGesture_SwipedRight(object sender, SwipedEventArgs e)
        {
            SwipeRight?.Invoke(this, e);
        }
    }
}
