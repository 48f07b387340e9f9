/*
 * A view whose header slides up with its scroll view until only a fixed-height strip is left
 * showing, while Cross is moved down by the same amount. Safe-area insets arrive through a
 * bindable property whose change callback sets the top grid row height and the root grid's bottom
 * padding. On iOS the top inset also makes the strip that stays visible taller. ResetScroll jumps
 * back to the top without animation.
 */
using MvvmCross.Binding.BindingContext;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountView : ContentView
    {

        private const double ConstantHeaderViewHeight = 60;

        public MyAccountView()
        {
            InitializeComponent();
        }


        public Thickness SafeAreaInsets
        {
            get
            {
                return (Thickness)GetValue(SafeAreaInsetsProperty);
            }
            set
            {
                SetValue(SafeAreaInsetsProperty, value);
            }
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            double headerViewHeight = ConstantHeaderViewHeight;
            if (Device.RuntimePlatform == Device.iOS)
            {
                headerViewHeight += SafeAreaInsets.Top;
            }

            // Sets how far the header may move up. Example on iOS: header 260 tall, top inset 44,
            // so the limit is 260 - (60 + 44) = 156, leaving 104 visible.
            double headerScrollLimit = headerView.Height - headerViewHeight;

            // Handle the scroll effect
            if (e.ScrollY < headerScrollLimit)
            {
                headerView.TranslationY = -e.ScrollY;

                if (e.ScrollY < headerScrollLimit)
                {
                    Cross.TranslationY = e.ScrollY;
                }
            }
            else
            {
                // Past the limit both translations are clamped to it, so overscroll or a fast
                // fling keeps the header pinned instead of drifting further.
                Cross.TranslationY = headerScrollLimit;
                headerView.TranslationY = -headerScrollLimit;
            }
        }

        public void ResetScroll()
        {
            if (ScrollView != null)
            {
                // The call is not awaited, so this method returns before the scroll has finished.
                ScrollView.ScrollToAsync(0, 0, false);
            }
        }



        #region bindable

        public static readonly BindableProperty SafeAreaInsetsProperty = BindableProperty.Create(nameof(SafeAreaInsets),
                                                                                                  typeof(Thickness),
                                                                                                  typeof(MyAccountView),
                                                                                                  default(Thickness),
                                                                                                  BindingMode.OneWay,
                                                                                                  propertyChanged: OnSafeAreaInsetsPropertyChanged);

        private static void OnSafeAreaInsetsPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            MyAccountView myAccountView = bindable as MyAccountView;
            if (myAccountView != null)
            {
                Thickness newSafeArea = (Thickness)newvalue;
                // Only the top and bottom insets are used here; left and right are ignored.
                myAccountView._topSafeAreRowDefinition.Height = newSafeArea.Top;
                myAccountView._rootGrid.Padding = new Thickness(0, 0, 0, newSafeArea.Bottom);
            }
        }

        #endregion
    }
}
