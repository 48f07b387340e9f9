/*
 * On Android, scrolls a ScrollView to the far end of its content when the attached IsRightToLeft
 * flag is true. Every property change on the view reaches the handler, but only Width changes pass
 * the filter. The scroll is queued on the main thread and targets the width of the first child,
 * and only when that child is a StackLayout.
 */
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace RenroFen.Forms.Behaviors
{
    public class ScrollViewRightToLeftBehavior : Behavior<ScrollView>
    {
        public static readonly BindableProperty IsRightToLeftProperty =
            BindableProperty.CreateAttached("IsRightToLeft", typeof(bool), typeof(ScrollView), false, BindingMode.OneWay);

        public static bool GetIsRightToLeft(BindableObject view)
        {
            return (bool)view.GetValue(IsRightToLeftProperty);
        }

        public static void SetIsRightToLeft(BindableObject view, bool value)
        {
            view.SetValue(IsRightToLeftProperty, value);
        }

        private ScrollView _scrollView;

        protected override void OnAttachedTo(ScrollView bindable)
        {
            base.OnAttachedTo(bindable);

            _scrollView = bindable;

            _scrollView.PropertyChanged += OnIsRightToLeftChanged;
        }

        protected override void OnDetachingFrom(ScrollView bindable)
        {
            base.OnDetachingFrom(bindable);

            _scrollView.PropertyChanged -= OnIsRightToLeftChanged;
        }

        private void OnIsRightToLeftChanged(object sender, PropertyChangedEventArgs e)
        {
            var isAndroid = Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.Android;

            // Platform and flag are read on each event, so setting IsRightToLeft has no effect
            // until the next Width change.
            if (isAndroid && GetIsRightToLeft(_scrollView) && e.PropertyName == VisualElement.WidthProperty.PropertyName)
            {
                Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    var firstChild = _scrollView.Children.FirstOrDefault();
                    if (firstChild is StackLayout stackLayout)
                    {
                        // The returned task is not awaited, so the queued action ends before the
                        // scroll completes.
                        _scrollView.ScrollToAsync(stackLayout.Width, 0, false);
                    }
                });
            }
        }
    }
}
