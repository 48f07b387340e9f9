// Stand-in for Xamanimation (not served here): a ScrollView behavior that publishes the scroll position for bindings.
using Xamarin.Forms;

namespace Xamanimation
{
    public class ScrollViewScrollBehavior : Behavior<ScrollView>
    {
        public static readonly BindableProperty ScrollXProperty = BindableProperty.Create(nameof(ScrollX), typeof(double), typeof(ScrollViewScrollBehavior), 0d);

        public static readonly BindableProperty ScrollYProperty = BindableProperty.Create(nameof(ScrollY), typeof(double), typeof(ScrollViewScrollBehavior), 0d);

        public double ScrollX
        {
            get => (double)GetValue(ScrollXProperty);
            set => SetValue(ScrollXProperty, value);
        }

        public double ScrollY
        {
            get => (double)GetValue(ScrollYProperty);
            set => SetValue(ScrollYProperty, value);
        }

        protected override void OnAttachedTo(ScrollView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Scrolled += OnScrolled;
        }

        protected override void OnDetachingFrom(ScrollView bindable)
        {
            bindable.Scrolled -= OnScrolled;
            base.OnDetachingFrom(bindable);
        }

        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            ScrollX = e.ScrollX;
            ScrollY = e.ScrollY;
        }
    }
}
