/*
 * Scrolls the view's inner scrollView back to the top whenever the bound ResetScrollPosition value
 * changes. The value itself is never read; only the change matters, so a binding must supply a
 * different value each time a reset is wanted.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.ConsumerUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerUnitSolutionView : ContentView
    {
        /// <summary>
        /// Setting the same value again raises no change callback and so does not reset the scroll.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty = BindableProperty.Create(
            nameof(ResetScrollPosition), typeof(object), typeof(ConsumerUnitSolutionView), default, BindingMode.OneWay, propertyChanged: OnResetScrollPositionPropertyChanged);

        public ConsumerUnitSolutionView()
        {
            InitializeComponent();
        }

        public object ResetScrollPosition
        {
            get => GetValue(ResetScrollPositionProperty);
            set => SetValue(ResetScrollPositionProperty, value);
        }

        private static async void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            await ((ConsumerUnitSolutionView)bindable).ResetScrollAsync();
        }

        private async Task ResetScrollAsync()
        {
            if (scrollView != null && IsVisible)
            {
                // Jumps straight to the top-left corner, with no animation.
                await scrollView.ScrollToAsync(0, 0, false);
            }
        }
    }
}
