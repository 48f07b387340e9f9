/*
 * Scrolls the XAML-named collectionView back to its first item whenever the bound
 * ResetScrollPosition value changes, so a view model can trigger a reset by assigning a new
 * object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.Helpers;
using RenroFen.ViewModels.Projects.ConsumerUnit;

namespace RenroFen.Forms.CustomControls.ConsumerUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerUnitSelectAppliancesView : ContentView
    {
        /// <summary>
        /// The change callback runs only when the value differs from the old one, so rebinding an
        /// equal object does not reset the scroll.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty = BindableProperty.Create(nameof(ResetScrollPosition), typeof(object), typeof(ConsumerUnitSelectAppliancesView), default(object), BindingMode.OneWay, null, OnResetScrollPositionPropertyChanged);

        public object ResetScrollPosition
        {
            get => GetValue(ResetScrollPositionProperty);
            set => SetValue(ResetScrollPositionProperty, value);
        }

        static void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ConsumerUnitSelectAppliancesView).ResetScroll();
        }

        void ResetScroll() 
        {
            // Skips a change that arrives before InitializeComponent assigns collectionView, or
            // while the view is hidden.
            if (collectionView != null && IsVisible) 
            { 
                collectionView.ScrollTo(0);
            }
        }

        public ConsumerUnitSelectAppliancesView()
        {
            InitializeComponent();
        }
    }
}
