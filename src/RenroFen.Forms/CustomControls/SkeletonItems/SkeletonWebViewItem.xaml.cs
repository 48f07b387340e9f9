/*
 * Placeholder view whose layout comes from compiled XAML, exposing one bindable boolean,
 * IsBlinking, which defaults to false and binds two-way.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.SkeletonItems {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkeletonWebViewItem : ContentView {
        public SkeletonWebViewItem() {
            // Builds the elements declared in the XAML, so they exist only after this call.
            InitializeComponent();
        }


        #region Bindable Properties
        public static readonly BindableProperty IsBlinkingProperty =
                    BindableProperty.Create("IsBlinking",
                                            typeof(Boolean),
                                            typeof(SkeletonProductListViewItem),
                                            default(Boolean), BindingMode.TwoWay);

        /// <summary>
        /// Goes through GetValue/SetValue so bindings and the property share one stored value.
        /// </summary>
        public Boolean IsBlinking {
            get { return (Boolean)GetValue(IsBlinkingProperty); }
            set { SetValue(IsBlinkingProperty, value); }
        }
        #endregion

    }
}
