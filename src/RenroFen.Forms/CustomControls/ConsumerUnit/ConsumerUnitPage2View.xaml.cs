/*
 * Scrolls the view's scrollView back to the top-left whenever the ResetScrollPosition bindable
 * property changes. A change raises the static callback, which casts the bindable to this view and
 * awaits ResetScrollAsync.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.ConsumerUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerUnitPage2View : ContentView
    {
        // Constructors
        public ConsumerUnitPage2View()
        {
            InitializeComponent();
        }

        // Bindable Read/Write Properties
        public static readonly BindableProperty ResetScrollPositionProperty =
            BindableProperty.Create("ResetScrollPosition", typeof(object), typeof(ConsumerUnitPage1View),
                propertyChanged: OnResetScrollPositionPropertyChanged);

        /// <summary>
        /// The value itself is never read, so any new value, such as a fresh object or an
        /// incremented counter, serves as a scroll request.
        /// </summary>
        public object ResetScrollPosition
        {
            get { return GetValue(ResetScrollPositionProperty); }
            set { SetValue(ResetScrollPositionProperty, value); }
        }
        
        // Delegates
        private static async void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            var page = (ConsumerUnitPage2View) bindable;

            await page.ResetScrollAsync();
            
        }

        private async Task ResetScrollAsync()
        {
            // Guards against a missing scrollView, and skips the scroll while the view is hidden.
            if (scrollView != null)
            {
                if (IsVisible)
                {
                    // Passing false jumps to offset (0, 0) without animating.
                    await scrollView.ScrollToAsync(0, 0, false);
                }
            }
        }
    }
}
