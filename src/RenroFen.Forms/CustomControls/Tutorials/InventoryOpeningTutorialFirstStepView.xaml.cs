/*
 * Sizes the grid row named firstRow in this tutorial view from two bindable properties. The row
 * starts at 60 units. Whenever IsAnyInventoryProductObsolete changes, a static callback sets the
 * row height again: 60 when the flag is false, or 60 plus the banner offset when it is true. The
 * offset has no change callback, so it must be set before the flag changes for it to take effect.
 */
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.Tutorials
{
    /// <summary>
    /// Includes just the code to calculate the position of the first 0-height row in the grid.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryOpeningTutorialFirstStepView
    {
        #region Static fields

        /// <summary>
        /// First row height which excludes iventory banner height.
        /// </summary>
        private static readonly GridLength FirstRowHeightWithoutBanner = new GridLength(60);

        #endregion

        #region Static properties and events

        /// <summary>
        /// No change callback is attached, so changing this value alone leaves the current row
        /// height as it is.
        /// </summary>
        public static readonly BindableProperty ExtraOffsetForObsoleteProducstBannerProperty =
            BindableProperty.Create(nameof(ExtraOffsetForObsoleteProducstBanner),
                typeof(GridLength),
                typeof(InventoryOpeningTutorialFirstStepView));

        /// <summary>
        /// The callback fires only when the value actually changes; the default is false.
        /// </summary>
        public static readonly BindableProperty IsAnyInventoryProductObsoleteProperty =
            BindableProperty.Create(nameof(IsAnyInventoryProductObsolete),
                typeof(bool),
                typeof(InventoryOpeningTutorialFirstStepView),
                defaultValue: false, propertyChanged: HandleValuePropertyChanged);
        #endregion

        #region Constructors

        public InventoryOpeningTutorialFirstStepView()
        {
            InitializeComponent();
            // The flag starts at its default of false and no callback runs for a default, so the
            // no-banner height is set here.
            firstRow.Height = FirstRowHeightWithoutBanner;
        }

        #endregion

        #region Instance properties

        public GridLength ExtraOffsetForObsoleteProducstBanner
        {
            get => (GridLength)GetValue(ExtraOffsetForObsoleteProducstBannerProperty);
            set => SetValue(ExtraOffsetForObsoleteProducstBannerProperty, value);
        }

        public bool IsAnyInventoryProductObsolete
        {
            get => (bool)GetValue(IsAnyInventoryProductObsoleteProperty);
            set => SetValue(IsAnyInventoryProductObsoleteProperty, value);
        }

        #endregion

        #region Static methods

        #region Value property changed

        static void HandleValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // If the sender is not this view, the row height is not touched.
            var control = bindable as InventoryOpeningTutorialFirstStepView;
            if (control == null)
            {
                return;
            }

            // Only the numeric Value parts are added and the unit type is ignored. For example,
            // with an offset of 40 and the flag true, the height is 60 + 40 = 100; with the flag
            // false it is 60.
            control.firstRow.Height = FirstRowHeightWithoutBanner.Value + ((bool)newValue ? control.ExtraOffsetForObsoleteProducstBanner.Value : 0);
        }

        #endregion

        [Conditional("DEBUG")]
        static void CheckGridLengthTypeCorrectnes(GridLength firstRowHeightWithoutBanner, GridLength extraOffsetForObsoleteProducstBanner)
        {
            if (firstRowHeightWithoutBanner.GridUnitType != GridUnitType.Absolute || extraOffsetForObsoleteProducstBanner.GridUnitType != GridUnitType.Absolute)
            {
                Debugger.Break();
            }
        }

        #endregion
    }
}
