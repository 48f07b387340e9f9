/*
 * Scrolls the inner collection view back to its first item whenever the bound ResetScrollPosition
 * value changes. The value itself is never read, so a binding triggers a reset by assigning a
 * different object.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls.ConsumerUnit
{
    public partial class ConsumerUnitSolutionsView : ContentView
    {
        public ConsumerUnitSolutionsView()
        {
            InitializeComponent();
        }

        public object ResetScrollPosition
        {
            get => GetValue(ResetScrollPositionProperty);
            set => SetValue(ResetScrollPositionProperty, value);
        }

        static void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ConsumerUnitSolutionsView)bindable).ResetScroll();
        }

        void ResetScroll()
        {
            // Does nothing while the view is hidden or before the collection view exists.
            if (collectionView != null && IsVisible)
            {
                collectionView.ScrollTo(0, position: ScrollToPosition.MakeVisible, animate: true);
            }
        }
    }
}
