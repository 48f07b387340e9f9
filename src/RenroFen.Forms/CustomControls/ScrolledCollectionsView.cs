/*
 * Two CollectionView subclasses each add an IsScrolling flag as a bindable property that defaults
 * to false and binds one way, so XAML bindings and styles can read or set it.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class ScrolledCollectionView : CollectionView
    {
        public static readonly BindableProperty IsScrollingProperty =
            BindableProperty.Create(nameof(IsScrolling), typeof(bool), typeof(ScrolledCollectionView), false, BindingMode.OneWay);

        public bool IsScrolling
        {
            // Reads and writes go through the bindable-property store rather than a field, so
            // bound values and change notifications apply.
            get => (bool)GetValue(IsScrollingProperty);
            set => SetValue(IsScrollingProperty, value);
        }
    }

    public class ScrolledCustomCollectionView : CollectionView
    {
        public static readonly BindableProperty IsScrollingProperty =
            BindableProperty.Create(nameof(IsScrolling), typeof(bool), typeof(ScrolledCollectionView), false, BindingMode.OneWay);

        public bool IsScrolling
        {
            get => (bool)GetValue(IsScrollingProperty);
            set => SetValue(IsScrollingProperty, value);
        }
    }
}
