/*
 * Sizes the first grid row of a tutorial step view so that it leaves room for a banner about
 * obsolete products. The row starts at a fixed 140-unit absolute height. Whenever
 * IsAnyInventoryProductObsolete changes, the row is recomputed as that base plus the banner
 * offset, or just the base when the flag is false.
 */
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.Tutorials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryOpeningTutorialFourthStepView : ContentView
    {
        public InventoryOpeningTutorialFourthStepView()
        {
            InitializeComponent();
            // The change callback never runs while the flag keeps its default false, so the
            // starting height must be set here.
            firstRow.Height = FirstRowHeightWithoutBanner;
        }

        /// <summary>
        /// This is read only when the obsolete flag changes, so set it before the flag. Changing it
        /// later does not resize the row.
        /// </summary>
        public static readonly BindableProperty ExtraOffsetForObsoleteProducstBannerProperty =
            BindableProperty.Create(
                nameof(ExtraOffsetForObsoleteProducstBanner),
                typeof(GridLength),
                typeof(InventoryOpeningTutorialFourthStepView),
                default(GridLength));

        public GridLength ExtraOffsetForObsoleteProducstBanner
        {
            get => (GridLength)GetValue(ExtraOffsetForObsoleteProducstBannerProperty);
            set => SetValue(ExtraOffsetForObsoleteProducstBannerProperty, value);
        }

        public static readonly BindableProperty IsAnyInventoryProductObsoleteProperty =
            BindableProperty.Create(
                nameof(IsAnyInventoryProductObsolete),
                typeof(bool),
                typeof(InventoryOpeningTutorialFourthStepView),
                false,
                propertyChanged: HandleValuePropertyChanged);

        public bool IsAnyInventoryProductObsolete
        {
            get => (bool)GetValue(IsAnyInventoryProductObsoleteProperty);
            set => SetValue(IsAnyInventoryProductObsoleteProperty, value);
        }

        static readonly GridLength FirstRowHeightWithoutBanner = new GridLength(140, GridUnitType.Absolute);

        static void HandleValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var inventoryOpeningTutorialFourthStepView = bindable as InventoryOpeningTutorialFourthStepView;

            if (inventoryOpeningTutorialFourthStepView == null)
            {
                return;
            }

            // The raw Values are added whatever their unit types. For example, an offset of 60
            // with the flag true gives 200, and false gives 140.
            inventoryOpeningTutorialFourthStepView.firstRow.Height = FirstRowHeightWithoutBanner.Value + ((bool)newValue ? inventoryOpeningTutorialFourthStepView.ExtraOffsetForObsoleteProducstBanner.Value : 0);
        }

        /// <summary>
        /// Calls are removed from non-DEBUG builds. The debugger breaks if either length is not
        /// Absolute.
        /// </summary>
        [Conditional("DEBUG")]

        static void CheckGridLengthTypeCorrectnes(GridLength firstRowHeightWithoutBanner, GridLength extraOffsetForObsoleteProducstBanner)
        {
            if (firstRowHeightWithoutBanner.GridUnitType != GridUnitType.Absolute
                               || extraOffsetForObsoleteProducstBanner.GridUnitType != GridUnitType.Absolute
                ) Debugger.Break();
        }
    }
}
