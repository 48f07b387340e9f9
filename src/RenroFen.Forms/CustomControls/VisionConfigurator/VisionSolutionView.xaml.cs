/*
 * Scrolls the view's inner scroll view back to the top, without animation, each time the bound
 * ResetScrollPosition value changes. The value itself is never read; it only acts as a trigger.
 */
using System;
using System.Threading.Tasks;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Projects.VisionConfigurator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.VisionConfigurator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionSolutionView : ContentView
    {
        #region Properties

        /// <summary>
        /// Typed as object so a view model can request a reset by assigning any new value; setting
        /// an equal value raises no change and so no scroll.
        /// </summary>
        public static readonly BindableProperty ResetScrollPositionProperty =
            BindableProperty.Create("ResetScrollPosition", typeof(object), typeof(VisionSolutionView), null,
                BindingMode.OneWay, null, OnResetScrollPositionPropertyChanged);
        public object ResetScrollPosition
        {
            get { return GetValue(ResetScrollPositionProperty); }
            set { SetValue(ResetScrollPositionProperty, value); }
        }

        #endregion

        #region Constructors

        public VisionSolutionView()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The callback must return void, so the caller does not wait for the scroll to finish.
        /// </summary>
        private static async void OnResetScrollPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            await ((VisionSolutionView)bindable).ResetScroll();
        }

        private async Task ResetScroll()
        {
            // Skips changes that arrive before scrollView is assigned, and leaves hidden views
            // where they are.
            if (scrollView != null && IsVisible)
            {
                await scrollView.ScrollToAsync(0, 0, false);
            }
        }

        #endregion
    }
}
