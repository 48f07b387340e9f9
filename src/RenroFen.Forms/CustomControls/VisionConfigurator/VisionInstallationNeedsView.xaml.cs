/*
 * Scrolls the inner scrollView back to the top, with no animation, whenever the value bound to
 * ResetScrollPosition changes; the value itself is never read, so any change acts as a trigger.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace RenroFen.Forms.CustomControls.VisionConfigurator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionInstallationNeedsView : ContentView
    {
        public VisionInstallationNeedsView()
        {
            InitializeComponent();
        }

        public object ResetScrollPosition
        {
            get
            {
                return GetValue(ResetScrollPositionProperty);
            }
            set
            {
                SetValue(ResetScrollPositionProperty, value);
            }
        }

        /// <summary>
        /// The default value is null, and the changed callback runs only when the new value differs
        /// from the old one, so setting the same object again does not reset the scroll.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty =
            BindableProperty.Create(nameof(ResetScrollPosition), typeof(object), typeof(VisionInstallationNeedsView),
                                    propertyChanged: OnResetScrollPositionPropertyChanged, propertyChanging: null);

        private static async void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            await ((VisionInstallationNeedsView)bindable).ResetScroll();
        }

        private async Task ResetScroll()
        {
            // Does nothing while the view is hidden or before scrollView has been created.
            if (scrollView != null && IsVisible)
            {
                await scrollView.ScrollToAsync(0, 0, false);
            }
        }
    }
}
