/*
 * Detects horizontal swipes on a SwipeGestureView and passes them to the Forms element. Every
 * touch event goes to a GestureDetector driven by CustomGestureListener, and the listener's swipe
 * events call the element's swipe methods. The handlers are attached when the first element
 * arrives and detached when the element goes away. The mapping is crossed: the listener's right
 * swipe calls the element's OnSwipeLeft, and its left swipe calls OnSwipeRight.
 */
using Android.Content;
using Android.Views;
using RenroFen.Forms.CustomControls;
using RenroFen.Droid.Listeners;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using System;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.SwipeGestureView), typeof(RenroFen.Droid.Renderers.SwipeGestureViewRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class SwipeGestureViewRenderer : ViewRenderer
    {
        #region Fields
        private readonly CustomGestureListener _listener;
        private readonly GestureDetector _detector;
        #endregion

        #region Constructors

        public SwipeGestureViewRenderer(Context context) : base(context)
        {
            _listener = new CustomGestureListener();
            _detector = new GestureDetector(context, _listener);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Each event goes to the detector and then through normal dispatch to child views.
        /// Returning true afterwards claims the whole gesture for this view whatever the children
        /// did.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (_detector != null)
            {
                _detector.OnTouchEvent(e);
                base.DispatchTouchEvent(e);
                return true;
            }

            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// The base handling always runs. The result only reports whether the detector consumed the
        /// event.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent ev)
        {
            base.OnTouchEvent(ev);
            return _detector != null && _detector.OnTouchEvent(ev);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
            // A null NewElement means the renderer is detaching, so the handlers come off the
            // listener.
            if (e.NewElement == null)
            {
                _listener.OnSwipeLeft -= Listener_SwipeLeft;
                _listener.OnSwipeRight -= Listener_SwipeRight;
            }

            // Subscribing only when there was no previous element avoids adding the handlers twice
            // when one element replaces another.
            if (e.OldElement == null)
            {
                _listener.OnSwipeLeft += Listener_SwipeLeft;
                _listener.OnSwipeRight += Listener_SwipeRight;
            }
        }
        #endregion

        #region GestureHandlers
        /// <summary>
        /// The listener's right swipe is deliberately routed to the element's OnSwipeLeft.
        /// </summary>
        private void Listener_SwipeRight(object sender, EventArgs e)
        {
            ((SwipeGestureView)Element).OnSwipeLeft();
        }

        void Listener_SwipeLeft(object sender, EventArgs e)
        {
            ((SwipeGestureView)Element).OnSwipeRight();
        }

        #endregion

    }
}
