/*
 * Scrolls the inner scrollView back to the top, without animation, whenever the bound
 * ResetScrollPosition value changes; the handler ignores the value itself, so any new object works
 * as a trigger.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.VisionConfigurator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionOptionsView
    {
        /// <summary>
        /// Assigning an equal value again raises no change, so each reset needs a different object.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty =
            BindableProperty.Create(nameof(ResetScrollPosition), typeof(object), typeof(VisionOptionsView), null, BindingMode.OneWay,
                propertyChanged: OnResetScrollPositionPropertyChanged);

        public VisionOptionsView()
        {
            InitializeComponent();
        }

        public object ResetScrollPosition
        {
            get => GetValue(ResetScrollPositionProperty);
            set => SetValue(ResetScrollPositionProperty, value);
        }

        /// <summary>
        /// Async void because BindableProperty change callbacks return void, so whoever set the
        /// property does not wait for the scroll.
        /// </summary>
        private static async void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            await ((VisionOptionsView)bindable).ResetScroll();
        }

        private async Task ResetScroll()
        {
            // Does nothing while the view is hidden or if scrollView is null.
            if (scrollView != null && IsVisible)
            {
                await scrollView.ScrollToAsync(0, 0, false);
            }
        }
    }
}
