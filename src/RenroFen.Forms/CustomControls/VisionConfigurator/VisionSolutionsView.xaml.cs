/*
 * Scrolls the view's collection back to its first item whenever the bound ResetScrollPosition
 * value changes. The value itself is never read.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.VisionConfigurator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionSolutionsView : ContentView
    {
        /// <summary>
        /// Only a change of value triggers a reset. Setting an equal value again does nothing,
        /// because the change callback runs only when the new value differs.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty = BindableProperty.Create(
            nameof(ResetScrollPosition), typeof(object), typeof(VisionSolutionsView), default(object), BindingMode.TwoWay,
            propertyChanged: OnResetScrollPositionPropertyChanged);

        public VisionSolutionsView()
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
            ((VisionSolutionsView)bindable).ResetScroll();
        }

        void ResetScroll()
        {
            // Skips scrolling while the view is hidden or before collectionView exists.
            if (collectionView != null && IsVisible)
            {
                // Index 0 with MakeVisible brings the first item into view.
                collectionView.ScrollTo(0, position: ScrollToPosition.MakeVisible);
            }
        }
    }
}
