/*
 * A Xamarin.Forms view that builds its layout from compiled XAML and exposes two bindable
 * properties, a grid length and a boolean flag, both two-way by default.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.Tutorials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryOpeningTutorialView : ContentView
    {
        public InventoryOpeningTutorialView()
        {
            // Loads the compiled XAML; the view's XAML elements exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to new GridLength(), a zero absolute length. Two-way is the default binding
        /// mode, so bindings that set no mode write changes back to their source.
        /// </summary>
        public static readonly BindableProperty ExtraOffsetForObsoleteProducstBannerProperty =
            BindableProperty.Create(nameof(ExtraOffsetForObsoleteProducstBanner), typeof(GridLength), typeof(InventoryOpeningTutorialView), new GridLength(), BindingMode.TwoWay);

        public GridLength ExtraOffsetForObsoleteProducstBanner
        {
            get => (GridLength)GetValue(ExtraOffsetForObsoleteProducstBannerProperty);
            set => SetValue(ExtraOffsetForObsoleteProducstBannerProperty, value);
        }

        /// <summary>
        /// Starts as false and is also two-way by default.
        /// </summary>
        public static readonly BindableProperty IsAnyInventoryProductObsoleteProperty =
            BindableProperty.Create(nameof(IsAnyInventoryProductObsolete), typeof(bool), typeof(InventoryOpeningTutorialView), false, BindingMode.TwoWay);

        public bool IsAnyInventoryProductObsolete
        {
            get => (bool)GetValue(IsAnyInventoryProductObsoleteProperty);
            set => SetValue(IsAnyInventoryProductObsoleteProperty, value);
        }
    }
}
