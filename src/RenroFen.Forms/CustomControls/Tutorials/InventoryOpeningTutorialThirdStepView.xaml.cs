/*
 * A tutorial step view that sizes the top row of its grid so content below it moves down when an
 * obsolete-products banner is shown. Binding IsAnyInventoryProductObsolete recomputes the row
 * height from a fixed base height plus ExtraOffsetForObsoleteProducstBanner, so the offset should
 * be set before the flag changes.
 */
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.Tutorials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryOpeningTutorialThirdStepView : ContentView  
    { 
        public InventoryOpeningTutorialThirdStepView()
        {
            InitializeComponent();
            // The flag's default of false does not raise propertyChanged, so the constructor
            // applies the banner-free height itself.
            firstRow.Height = FirstRowHeightWithoutBanner;
        }

        public static readonly BindableProperty ExtraOffsetForObsoleteProducstBannerProperty = 
            BindableProperty.Create(
                "ExtraOffsetForObsoleteProducstBanner",
                typeof(GridLength),
                typeof(InventoryOpeningTutorialThirdStepView),
                defaultValue: default(GridLength));

        private static readonly GridLength FirstRowHeightWithoutBanner = new GridLength(347, GridUnitType.Absolute);

        /// <summary>
        /// Only read when IsAnyInventoryProductObsolete changes; setting it afterwards does not
        /// resize the row. Its default Value is 0, which adds nothing.
        /// </summary>
        public GridLength ExtraOffsetForObsoleteProducstBanner
        {
            set => SetValue(ExtraOffsetForObsoleteProducstBannerProperty, value);
            get => (GridLength)GetValue(ExtraOffsetForObsoleteProducstBannerProperty);
        }

        public static readonly BindableProperty IsAnyInventoryProductObsoleteProperty =
            BindableProperty.Create(
                "IsAnyInventoryProductObsolete",
                typeof(bool),
                typeof(InventoryOpeningTutorialThirdStepView),
                defaultValue: false,
                propertyChanged: HandleValuePropertyChanged);

        public bool IsAnyInventoryProductObsolete
        {
            set => SetValue(IsAnyInventoryProductObsoleteProperty, value);
            get => (bool)GetValue(IsAnyInventoryProductObsoleteProperty);
        }

        /// <summary>
        /// Roughly speaking, if IsAnyInventoryProductObsoleteProperty changes from false to true we extend firstRow.Height
        /// so the description at bottom gets padded – and visually pushed – out of a way of the new IsAnyInventoryProductObsolete banner.
        /// </summary>
        private static void HandleValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as InventoryOpeningTutorialThirdStepView;
            if (self == null)
                return;

            // Only the numeric Values are added, and the double converts implicitly to an absolute
            // GridLength. For example, with an offset of 40 and the flag true the row becomes 347
            // + 40 = 387; with the flag false it returns to 347.
            self.firstRow.Height = 
                FirstRowHeightWithoutBanner.Value + ((bool)newValue ? self.ExtraOffsetForObsoleteProducstBanner.Value : 0d);
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this are compiled away outside DEBUG builds;
        /// it breaks into the debugger if either length is not Absolute.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckGridLengthTypeCorrectnes(GridLength firstRowHeightWithoutBanner, GridLength extraOffsetForObsoleteProducstBanner)
        {
            if (firstRowHeightWithoutBanner.GridUnitType != GridUnitType.Absolute ||
                extraOffsetForObsoleteProducstBanner.GridUnitType != GridUnitType.Absolute)
            {
                Debugger.Break();
            }
        }
    }
}
