/*
 * Keeps a horizontal ScrollView in step with scroll messages sent through the MvvmCross messenger.
 * The messenger is resolved from the IoC container at construction. The subscription is made on
 * attach and released with the same token on detach. A message is acted on only when its Sender is
 * the scroll view's BindingContext. It then resets to the origin, scrolls by a delta on Android,
 * or jumps to an absolute offset on other platforms.
 */
using System;
using Xamarin.Forms;
using MvvmCross;
using RenroFen.Messages;
using MvvmCross.Plugin.Messenger;
using Xamarin.Essentials;

namespace RenroFen.Forms.Behaviors
{
    public class RailScrollViewBehavior : Behavior<ScrollView>
    {
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _token;
        private ScrollView _scrollView;
        private double _oldScrollX = 0;

        public RailScrollViewBehavior()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        protected override void OnAttachedTo(ScrollView bindable)
        {
            base.OnAttachedTo(bindable);
            _scrollView = bindable;
            _token = _messenger.Subscribe<RailPlaceholderScrolledMessage>(OnRailPlaceholderScrolledMessage);
        }

        private async void OnRailPlaceholderScrolledMessage(RailPlaceholderScrolledMessage message)
        {
            if (message.Sender == _scrollView.BindingContext)
            {
                if (message.IsScrollResetNeeded)
                {
                    await _scrollView.ScrollToAsync(0, 0, false);
                    _oldScrollX = 0;
                }
                // if Android
                else if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // The delta is divided by display density, added to ScrollX and clamped at 0.
                    // For example, DeltaX 30 at density 3 adds 10, while ScrollX 5 with DeltaX -30
                    // at density 2 gives -10, which becomes 0.
                    var absoluteScrollX = Math.Max(_scrollView.ScrollX + message.DeltaX / DeviceDisplay.MainDisplayInfo.Density, 0);
                    
                    _oldScrollX = absoluteScrollX;

                    await _scrollView.ScrollToAsync(Math.Max(absoluteScrollX, 0), 0, false);
                }
                else
                {
                    await _scrollView.ScrollToAsync(message.ScrollOffset, 0, false);
                }
            }
        }

        protected override void OnDetachingFrom(ScrollView bindable)
        {
            base.OnDetachingFrom(bindable);
            _messenger.Unsubscribe<RailPlaceholderScrolledMessage>(_token);
        }
    }
}
