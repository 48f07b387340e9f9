/*
 * Shows a banner message with an optional "more info" label, and exposes bindable properties for
 * the text, the more-info text and command, the more-info visibility, and a validation state.
 * OnApplyTemplate looks up the template children textLabel and moreInfoLabel and keeps them in
 * fields. The property-changed callbacks then use those fields to adjust alignment and visibility.
 * Both callbacks go through one helper, which combines the validation state with IsMoreInfoVisible
 * to decide whether the more-info label shows.
 */
using System.Windows.Input;
using Message.Portable.Resources;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BannerView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: nameof(Text),
                returnType: typeof(string),
                declaringType: typeof(BannerView),
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to the localized AppResources.BannerViewMoreInfo string instead of null.
        /// </summary>
        public static readonly BindableProperty MoreInfoTextProperty =
            BindableProperty.Create(
                propertyName: nameof(MoreInfoText),
                returnType: typeof(string),
                declaringType: typeof(BannerView),
                defaultValue: AppResources.BannerViewMoreInfo,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to true, and each change recomputes the more-info label's visibility.
        /// </summary>
        public static readonly BindableProperty IsMoreInfoVisibleProperty =
            BindableProperty.Create(
                propertyName: nameof(IsMoreInfoVisible),
                returnType: typeof(bool),
                declaringType: typeof(BannerView),
                defaultValue: true,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnIsMoreInfoVisibleChanged);

        public static readonly BindableProperty MoreInfoCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(MoreInfoCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(BannerView),
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Defaults to Error. Because the change callback runs only when the value changes, the
        /// default alone applies no alignment or visibility update.
        /// </summary>
        public static readonly BindableProperty ValidationStateProperty =
            BindableProperty.Create(
                propertyName: nameof(ValidationState),
                returnType: typeof(ValidationState),
                declaringType: typeof(BannerView),
                defaultValue: ValidationState.Error,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnValidationStateChanged);

        /// <summary>
        /// Both label fields stay null until OnApplyTemplate runs, and the change callbacks read
        /// them.
        /// </summary>
        private Label _textLabel;
        private Label _moreInfoLabel;

        public BannerView()
        {
            InitializeComponent();
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Both children are cast directly, so the template parts with these names must be
            // Labels.
            _textLabel = (Label)GetTemplateChild("textLabel");
            _moreInfoLabel = (Label)GetTemplateChild("moreInfoLabel");
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string MoreInfoText
        {
            get => (string)GetValue(MoreInfoTextProperty);
            set => SetValue(MoreInfoTextProperty, value);
        }

        public bool IsMoreInfoVisible
        {
            get => (bool)GetValue(IsMoreInfoVisibleProperty);
            set => SetValue(IsMoreInfoVisibleProperty, value);
        }

        public ICommand MoreInfoCommand
        {
            get => (ICommand)GetValue(MoreInfoCommandProperty);
            set => SetValue(MoreInfoCommandProperty, value);
        }

        public ValidationState ValidationState
        {
            get => (ValidationState)GetValue(ValidationStateProperty);
            set => SetValue(ValidationStateProperty, value);
        }

        private static void OnValidationStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var bannerView = bindable as BannerView;
            var newValidationType = (ValidationState)newValue;
            // Requirement centers the message and every other state left-aligns it. Visibility is
            // then recomputed because Requirement also hides the more-info label.
            bannerView._textLabel.HorizontalOptions = newValidationType == ValidationState.Requirement ? LayoutOptions.CenterAndExpand : LayoutOptions.Start;
            bannerView.UpdateIsMoreInfoVisibility();
        }

        private static void OnIsMoreInfoVisibleChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            var bannerView = bindable as BannerView;
            bannerView.UpdateIsMoreInfoVisibility();
        }

        private void UpdateIsMoreInfoVisibility()
        {
            // For example, IsMoreInfoVisible true with Error shows the label, true with
            // Requirement hides it, and false hides it in any state.
            _moreInfoLabel.IsVisible = ValidationState != ValidationState.Requirement && IsMoreInfoVisible;
        }
    }
}
