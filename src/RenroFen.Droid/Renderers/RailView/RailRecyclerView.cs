/*
 * Keeps several horizontal rails scrolling in step through the MvvmCross messenger. A touch makes
 * a rail the driving one, and its OnScrolled publishes each pixel delta as a RailScrolledMessage,
 * plus a RailPlaceholderScrolledMessage keyed by its rail's binding context. Each other subscribed
 * rail clears its own touched flag, so the ScrollBy it posts does not publish again and echo back.
 * It then repeats the delta or resets to the start. The subscription is dropped on window detach,
 * renewed on attach, and ended for good by Dispose.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using RecyclerView = MvvmCross.DroidX.RecyclerView.MvxRecyclerView;
using Orientation = Android.Widget.Orientation;
using RenroFen.Messages;
using RenroFen.Forms.CustomControls;
using RenroFen.Models;

namespace RenroFen.Droid.Renderers.RailView
{
    public class RailRecyclerView : RecyclerView
    {
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _token;
        private readonly RenroFen.Forms.CustomControls.RailView _railView;

        public RailRecyclerView(Context context, IAttributeSet attrs, MvxAndroidBindingContext bindingContext, RenroFen.Forms.CustomControls.RailView railView)
            : base(context, attrs, 0, new RailRecyclerViewAdapter(bindingContext, railView))
        {
            this.Touch += RailRecyclerView_Touch;

            _railView = railView;
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _token = _messenger.Subscribe<RailScrolledMessage>(OnRailScrolledMessage);

            ItemTemplateSelector = new RailRecyclerViewItemTemplateSelector();
            this.SetLayoutManager(new RailLinearLayoutManager(Context, (int)Orientation.Horizontal, false));
        }

        protected RailRecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// True only while this rail is the one being dragged. A touch sets it, and a scroll
        /// message from another rail clears it. It decides whether OnScrolled publishes.
        /// </summary>
        public bool IsTheCurrentTouchedRailRecyclerView { get; set; }

        public void ScrollToIndex(int index)
        {
            var layoutManager = this.GetLayoutManager() as LinearLayoutManager;
            int start = layoutManager.FindFirstCompletelyVisibleItemPosition();
            int end = layoutManager.FindLastCompletelyVisibleItemPosition();

            // Scrolls only when the target is not already fully visible. With items 2 to 5 fully
            // shown, index 4 leaves the rail still, while index 7 calls ScrollToPosition(7).
            if (index < start || index > end)
            {
                ScrollToPosition(index);
            }
        }

        public override void OnScrolled(int dx, int dy)
        {
            if (IsTheCurrentTouchedRailRecyclerView)
            {
                Log.Debug("SYNC ________", "On scrolled  DDDDD  " + dx);
                _messenger.Publish(new RailScrolledMessage(this)
                {
                    DeltaX = dx
                });
                _messenger.Publish(new RailPlaceholderScrolledMessage(_railView.BindingContext)
                {
                    DeltaX = dx
                });
            }
            base.OnScrolled(dx, dy);
        }

        public override void OnScrollStateChanged(int state)
        {
            // This is not gated on the touched flag, so any rail coming to rest publishes a zero
            // delta. Receivers then call ScrollBy(0, 0), which moves nothing, and the offset is
            // only logged.
            if (state == RecyclerView.ScrollStateIdle)
            {
                var scrollOffset = ComputeHorizontalScrollOffset();
                Log.Debug("SYNC ________", "scroll state cahgned to IDLE " + scrollOffset);

                _messenger.Publish(new RailScrolledMessage(this)
                {
                    DeltaX = 0
                });
            }

            base.OnScrollStateChanged(state);
        }


        protected override void Dispose(bool disposing)
        {
            this.Touch -= RailRecyclerView_Touch;

            _messenger?.Unsubscribe<RailScrolledMessage>(_token);
            // A null messenger makes OnAttachedToWindow skip resubscribing, so a disposed rail
            // stays out of the sync.
            _messenger = null;

            _token?.Dispose();
            _token = null;

            base.Dispose(disposing);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_messenger == null)
            {
                return;
            }

            // Starts receiving sync messages again when back on screen, without doubling up.
            _messenger.Unsubscribe<RailScrolledMessage>(_token);
            _token = _messenger.Subscribe<RailScrolledMessage>(OnRailScrolledMessage);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // Off-screen rails stop reacting to scroll messages. The token is kept so
            // OnAttachedToWindow can unsubscribe it before subscribing again.
            _messenger.Unsubscribe<RailScrolledMessage>(_token);
        }

        private void RailRecyclerView_Touch(object sender, TouchEventArgs e)
        {
            IsTheCurrentTouchedRailRecyclerView = true;
            // Leaving the event unhandled lets the RecyclerView's normal touch scrolling run after
            // the flag is set.
            e.Handled = false;
        }

        private void OnRailScrolledMessage(RailScrolledMessage message)
        {
            // The sender has already moved by this delta, so it ignores its own message.
            if (message.Sender == this)
            {
                return;
            }

            Log.Debug("SYNC ________", "scroll message received " + message.DeltaX);

            IsTheCurrentTouchedRailRecyclerView = false;
            // A zero Handle means the native view is gone, so nothing is posted to it.
            if (Handle == IntPtr.Zero)
            {
                return;
            }

            // The scroll is queued on the view's message queue instead of running inside the
            // sender's scroll callback.
            Post(() =>
            {
                if (message.IsScrollResetNeeded)
                {
                    // A reset brings the first item into view and passes the reset on to the
                    // placeholder bound to this rail's context.
                    ScrollToIndex(0);
                    _messenger.Publish(new RailPlaceholderScrolledMessage(_railView.BindingContext)
                    {
                        IsScrollResetNeeded = true
                    });
                }
                else
                {
                    ScrollBy(message.DeltaX, 0);
                    _messenger.Publish(new RailPlaceholderScrolledMessage(_railView.BindingContext)
                    {
                        DeltaX = message.DeltaX
                    });
                }
            });
        }

    }
}
