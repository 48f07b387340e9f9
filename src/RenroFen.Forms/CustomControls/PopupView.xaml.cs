/*
 * Bottom-sheet overlay: setting IsPopupVisible to true slides the view up from below and dims a
 * backdrop, and setting it false slides it down, clears the backdrop and hides it. All animation
 * runs in the IsPopupVisible change callback, so every show or hide, whether from a binding or
 * from a tap, goes through that property. The backdrop is a BoxView found by name in the control
 * template. Title and ContentHeight are bindable values this code stores but never reads.
 */
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupView : ContentView
    {
        /// <summary>
        /// Name of the dimming BoxView in the control template; if the template has no such child,
        /// the fades are skipped and only the slide runs.
        /// </summary>
        private const string ConstantBackOpacityView = "BackOpacityView";

        /// <summary>
        /// Durations in milliseconds. Showing runs slide and fade together (about 300 ms), while
        /// hiding runs them one after the other (300 + 100 ms).
        /// </summary>
        private const int ConstantPopupAppearingDelay = 300;
        private const int ConstantBackgroundOpacityFadeInDelay = 300;
        private const int ConstantBackgroundOpacityFadeOutDelay = 100;
        private const double ConstantPopupVisibleBackgroundOpacity = 0.85d;
        private BoxView _backOpacityView;

        /// <summary>
        /// Two-way, so a close by tap writes false back to the bound source. The callback runs on
        /// propertyChanging, before the new value is stored.
        /// </summary>
        public static readonly BindableProperty IsPopupVisibleProperty =
            BindableProperty.Create(nameof(IsPopupVisible),
                typeof(bool),
                typeof(ContentView),
                default(bool),
                BindingMode.TwoWay,
                propertyChanging: HandleIsPopupVisiblePropertyChanging);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title),
                typeof(string),
                typeof(GeneralHeaderView),
                default(string),
                BindingMode.OneWay);

        public static readonly BindableProperty ContentHeightProperty =
            BindableProperty.Create(nameof(ContentHeight),
                typeof(int),
                typeof(GeneralHeaderView),
                -1,
                BindingMode.OneWay);

        public int ContentHeight
        {
            get { return (int)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }

        public bool IsPopupVisible
        {
            get { return (bool)GetValue(IsPopupVisibleProperty); }
            set { SetValue(IsPopupVisibleProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public PopupView()
        {
            InitializeComponent();

            IsVisible = false;
            // Starts one page height below its place, so the first TranslateTo(0, 0) slides it up.
            // Showing sets the offset again once MainPage exists and has been laid out.
            TranslationY = Application.Current?.MainPage?.Height ?? 0;
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _backOpacityView = GetTemplateChild(ConstantBackOpacityView) as BoxView;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Going through the property starts the hide animation in the change callback instead
            // of hiding the view directly.
            IsPopupVisible = false;
        }

        private static async void HandleIsPopupVisiblePropertyChanging(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is ContentView && newValue is bool value && value)
            {
                var quantityPopupView = (PopupView)bindable;

                // Resets the start offset only when the popup is hidden, so showing it while
                // already visible does not make it jump. The Height > 0 check skips a page that
                // has not been laid out; with a page height of 800, it starts at Y 800 and slides
                // to 0.
                if (!quantityPopupView.IsVisible
                    && Application.Current?.MainPage is Page mainPage
                    && mainPage.Height > 0)
                {
                    quantityPopupView.TranslationY = mainPage.Height;
                }

                quantityPopupView.IsVisible = true;
                // Not awaited, so the slide runs alongside the backdrop fade.
                _ = quantityPopupView.TranslateTo(0, 0, ConstantPopupAppearingDelay);

                if (quantityPopupView.GetTemplateChild(ConstantBackOpacityView) is BoxView backOpacityView)
                {
                    await backOpacityView.FadeTo(ConstantPopupVisibleBackgroundOpacity,
                    ConstantBackgroundOpacityFadeInDelay);
                }
            }
            else if (bindable is ContentView && newValue is bool value1 && !value1)
            {
                var quantityPopupView = (PopupView)bindable;

                // Slides down by its own height, which leaves it just below its layout position.
                await quantityPopupView.TranslateTo(0,
                    quantityPopupView.Height,
                    ConstantPopupAppearingDelay);

                if (quantityPopupView.GetTemplateChild(ConstantBackOpacityView) is BoxView backgroundOpacityView)
                {
                    await backgroundOpacityView.FadeTo(0, ConstantBackgroundOpacityFadeOutDelay);
                }

                // Hidden only after both animations finish, so they stay on screen while they run.
                quantityPopupView.IsVisible = false;
            }
        }
    }
}
