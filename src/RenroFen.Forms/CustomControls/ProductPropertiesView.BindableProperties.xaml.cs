/*
 * Declares two bindable properties for a content view: a popup-visibility flag that defaults to
 * false and a horizontal position that defaults to 0. Each wrapper property reads and writes
 * through the view's bindable-property store, so assignments pass through binding and change
 * notification.
 */
using FFImageLoading.Forms;
using MvvmCross;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    public partial class ProductPropertiesView : ContentView
    {
        /// <summary>
        /// TwoWay lets the view push visibility changes back to its binding source. The changing
        /// callback runs before the new value is stored, while the old value can still be read.
        /// </summary>
        public static readonly BindableProperty IsPopupVisibleProperty = BindableProperty.Create(nameof(IsPopupVisible), typeof(bool), typeof(ProductPropertiesView), false, BindingMode.TwoWay, propertyChanging: HandleIsPopupVisiblePropertyChanging);


        public bool IsPopupVisible
        {
            get { return (bool)GetValue(IsPopupVisibleProperty); }
            set { SetValue(IsPopupVisibleProperty, value); }
        }

        /// <summary>
        /// OneWay means the view only receives this position from its source. The changed callback
        /// runs after the new value is stored.
        /// </summary>
        public static readonly BindableProperty SelectedProductXPositionProperty = BindableProperty.Create(nameof(SelectedProductXPosition), typeof(int), typeof(ProductPropertiesView), 0, BindingMode.OneWay, propertyChanged: OnPositionXChanged);

        public int SelectedProductXPosition
        {
            get { return (int)GetValue(SelectedProductXPositionProperty); }
            set { SetValue(SelectedProductXPositionProperty, value); }
        }
    }
}
