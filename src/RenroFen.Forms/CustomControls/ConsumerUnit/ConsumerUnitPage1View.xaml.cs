/*
 * Whenever the bound ResetScrollPosition value changes, this view jumps its inner scroll view back
 * to the top, but only when the bound view model allows resets and the view is visible.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.ConsumerUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerUnitPage1View : ContentView
    {
        public ConsumerUnitPage1View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The value is typed object and its content is never read, so only a change of value
        /// triggers a reset; setting an equal value raises no change.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty = BindableProperty.Create("ResetScrollPosition",
            typeof(object), typeof(ConsumerUnitPage1View),
            propertyChanged: OnResetScrollPositionPropertyChanged);
        public object ResetScrollPosition
        {
            get => GetValue(ResetScrollPositionProperty);
            set => SetValue(ResetScrollPositionProperty, value);
        }

        private static async void OnResetScrollPositionPropertyChanged(BindableObject bindable,
            object oldValue, object newValue)
        {
            var control = (ConsumerUnitPage1View)bindable;
            await control.ResetScrollAsync();
        }

        private async Task ResetScrollAsync()
        {
            // If the binding context is any other type, resets are disabled, scrollView is null or
            // the view is hidden, nothing scrolls.
            if (BindingContext is ViewModels.Projects.ConsumerUnit.ConsumerUnitPage1ViewModel viewModel
                && viewModel.IsResetScrollEnabled
                && scrollView != null
                && IsVisible)
            {
                // Passing false makes the jump to the top happen without animation.
                await scrollView.ScrollToAsync(0, 0, false);
            }
        }
    }
}
