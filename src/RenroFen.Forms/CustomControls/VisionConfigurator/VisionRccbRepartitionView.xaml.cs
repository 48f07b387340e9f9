/*
 * Turns the bindable ResetScrollPosition property into a trigger: whenever the bound value
 * changes, the inner scrollView jumps back to its top-left corner without animation, provided the
 * view is visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.VisionConfigurator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionRccbRepartitionView : ContentView
    {
        #region Fields
        /// <summary>
        /// The value itself is never read; only a change raises the callback, so binding an equal
        /// value again does not reset the scroll.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty =
            BindableProperty.Create(nameof(ResetScrollPosition),
                typeof(object),
                typeof(VisionRccbRepartitionView),
                null,
                BindingMode.OneWay,
                propertyChanged: OnResetScrollPositionPropertyChanged);
        #endregion
        #region Constructor
        public VisionRccbRepartitionView()
        {
            InitializeComponent();
        }
        #endregion
        #region Public Properties
        public object ResetScrollPosition
        {
            get => GetValue(ResetScrollPositionProperty);
            set => SetValue(ResetScrollPositionProperty, value);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The callback is static, so it casts bindable back to this view to reach its scrollView.
        /// </summary>
        private static async void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            await ((VisionRccbRepartitionView)bindable).ResetScroll();
        }

        private async System.Threading.Tasks.Task ResetScroll()
        {
            // A change that arrives while the view is hidden is dropped, not replayed when the
            // view is shown again.
            if (scrollView != null && IsVisible)
            {
                await scrollView.ScrollToAsync(0, 0, false);
            }
        }
        #endregion
    }
}
