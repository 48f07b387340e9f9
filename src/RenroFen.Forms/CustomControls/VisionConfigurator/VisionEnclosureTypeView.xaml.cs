/*
 * Scrolls this view's collection view back to its first item whenever the bound value of
 * ResetScrollPosition changes, so the bound value works only as a trigger.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.VisionConfigurator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionEnclosureTypeView : ContentView
    {
        /// <summary>
        /// The change callback runs only when the new value differs from the old one, so rebinding
        /// an equal value does not scroll.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty =
            BindableProperty.Create(nameof(ResetScrollPosition), typeof(object), typeof(VisionEnclosureTypeView), null,
                BindingMode.OneWay, null, OnResetScrollPositionPropertyChanged);

        public object ResetScrollPosition
        {
            get => GetValue(ResetScrollPositionProperty);
            set => SetValue(ResetScrollPositionProperty, value);
        }

        public VisionEnclosureTypeView()
        {
            InitializeComponent();
        }

        private static void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue) => ((VisionEnclosureTypeView)bindable).ResetScroll();

        private void ResetScroll()
        {
            // Skips the scroll while the view is hidden or before the collection view is assigned.
            if (collectionView != null && IsVisible)
            {
                // Index 0 is the first item.
                collectionView.ScrollTo(0);
            }
        }
    }
}
