/*
 * Sizes the first grid row of an inventory-opening tutorial step: the row starts at a fixed 193
 * units and grows by a bindable extra offset while the obsolete-product flag is true. Only a
 * change to the flag recomputes the height, so the offset should be set before the flag turns
 * true.
 */
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.Tutorials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryOpeningTutorialSecondStepView
    {
        /// <summary>
        /// Holds the height added for the banner; changing it alone does not resize the row.
        /// </summary>
        public static readonly BindableProperty ExtraOffsetForObsoleteProducstBannerProperty =
            BindableProperty.Create(
                nameof(ExtraOffsetForObsoleteProducstBanner),
                typeof(GridLength),
                typeof(InventoryOpeningTutorialSecondStepView),
                default(GridLength) );

        public static readonly BindableProperty IsAnyInventoryProductObsoleteProperty =
            BindableProperty.Create(
                nameof(IsAnyInventoryProductObsolete),
                typeof(bool),
                typeof(InventoryOpeningTutorialSecondStepView),
                false,
                propertyChanged: HandleValuePropertyChanged );

        private static readonly GridLength FirstRowHeightWithoutBanner = new GridLength(193);

        public InventoryOpeningTutorialSecondStepView()
        {
            InitializeComponent();

            // Starts without the banner, which matches the flag's default of false.
            firstRow.Height = FirstRowHeightWithoutBanner;
        }

        public GridLength ExtraOffsetForObsoleteProducstBanner
        {
            get => (GridLength)GetValue( ExtraOffsetForObsoleteProducstBannerProperty );

            set => SetValue( ExtraOffsetForObsoleteProducstBannerProperty, value );
        }

        public bool IsAnyInventoryProductObsolete
        {
            get => (bool)GetValue( IsAnyInventoryProductObsoleteProperty );

            set => SetValue( IsAnyInventoryProductObsoleteProperty, value );
        }

        private static void HandleValuePropertyChanged( BindableObject bindable, object oldValue, object newValue )
        {
            var self = bindable as InventoryOpeningTutorialSecondStepView;

            // Ignores any object that is not this view.
            if (self == null)
                return;

            // Adds only the numeric Values and yields an absolute length, so the units are
            // ignored: with an offset of 40, true gives 233 and false gives 193.
            self.firstRow.Height = FirstRowHeightWithoutBanner.Value + ( (bool)newValue ? self.ExtraOffsetForObsoleteProducstBanner.Value : 0 );
        }

        /// <summary>
        /// Calls to this are dropped unless DEBUG is defined; when they run, it breaks into the
        /// debugger if either length is not absolute.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckGridLengthTypeCorrectnes( GridLength firstRowHeightWithoutBanner, GridLength extraOffsetForObsoleteProducstBanner )
        {
            if (firstRowHeightWithoutBanner.GridUnitType != GridUnitType.Absolute ||
                extraOffsetForObsoleteProducstBanner.GridUnitType != GridUnitType.Absolute)
            {
                Debugger.Break();
            }
        }
    }
}
