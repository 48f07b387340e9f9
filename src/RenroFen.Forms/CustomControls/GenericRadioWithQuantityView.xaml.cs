/*
 * A Xamarin.Forms content view with bindable labels, a quantity with a minimum and maximum, a
 * selection flag and an information-visibility flag. When IsEnabled or IsSelected changes, the
 * view recolors a templated button and box view using colors from its own resources. When Quantity
 * changes, it runs the command of the first tap gesture recognizer attached to the view, so a
 * quantity change acts like a tap. OnApplyTemplate must capture the template parts before any
 * state update touches them.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.MarkupExtensions;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericRadioWithQuantityView : ContentView
    {
        /// <summary>
        /// Template parts found by the names "button" and "boxView" in OnApplyTemplate;
        /// UpdateViewState sets their colors and visibility.
        /// </summary>
        private Button _button;
        private BoxView _boxView;

        public GenericRadioWithQuantityView()
        {
            InitializeComponent();
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }
        public string SecondLabel
        {
            get => (string)GetValue(SecondLabelProperty);
            set => SetValue(SecondLabelProperty, value);
        }
        public int Quantity
        {
            get => (int)GetValue(QuantityProperty);
            set => SetValue(QuantityProperty, value);
        }
        public int MinimumQuantity
        {
            get => (int)GetValue(MinimumQuantityProperty);
            set => SetValue(MinimumQuantityProperty, value);
        }
        public int MaximumQuantity
        {
            get => (int)GetValue(MaximumQuantityProperty);
            set => SetValue(MaximumQuantityProperty, value);
        }
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        public bool IsInformationVisible
        {
            get => (bool)GetValue(IsInformationVisibleProperty);
            set => SetValue(IsInformationVisibleProperty, value);
        }

        /// <summary>
        /// These properties default to false, null or 0, and only Quantity (below) binds TwoWay, so
        /// a value set on the control is pushed back to its bound source.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(GenericRadioWithQuantityView), default(bool), BindingMode.OneWay);
        public static readonly BindableProperty IsInformationVisibleProperty = BindableProperty.Create(nameof(IsInformationVisible), typeof(bool), typeof(GenericRadioWithQuantityView), default(bool), BindingMode.OneWay);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(GenericRadioWithQuantityView), default(string), BindingMode.OneWay);
        public static readonly BindableProperty SecondLabelProperty = BindableProperty.Create(nameof(SecondLabel), typeof(string), typeof(GenericRadioWithQuantityView), default(string), BindingMode.OneWay);
        /// <summary>
        /// Both bounds default to 0, and nothing in this class compares Quantity against them.
        /// </summary>
        public static readonly BindableProperty MinimumQuantityProperty = BindableProperty.Create(nameof(MinimumQuantity), typeof(int), typeof(GenericRadioWithQuantityView), 0, BindingMode.OneWay);
        public static readonly BindableProperty MaximumQuantityProperty = BindableProperty.Create(nameof(MaximumQuantity), typeof(int), typeof(GenericRadioWithQuantityView), 0, BindingMode.OneWay);
        public static readonly BindableProperty QuantityProperty = BindableProperty.Create(nameof(Quantity), typeof(int), typeof(GenericRadioWithQuantityView), 0, BindingMode.TwoWay);
        
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The base call comes first, so PropertyChanged subscribers are notified before the
            // view reacts.
            base.OnPropertyChanged(propertyName);

            // IsEnabled is inherited from VisualElement, so enabling or disabling the view
            // restyles it just as selection does.
            if (propertyName == IsEnabledProperty.PropertyName || propertyName == IsSelectedProperty.PropertyName)
            {
                UpdateViewState();
            }

            if (propertyName == QuantityProperty.PropertyName)
            {
                // Only the first TapGestureRecognizer is used; if none is attached, or it has no
                // command, a quantity change does nothing more.
                var gestureRecognizer = GestureRecognizers.FirstOrDefault(item => item is TapGestureRecognizer) as TapGestureRecognizer;
                // CanExecute is checked with the same parameter Execute receives, so the command's
                // own rule decides whether a quantity change triggers it.
                if (gestureRecognizer?.Command != null && gestureRecognizer.Command.CanExecute(gestureRecognizer.CommandParameter))
                {
                    gestureRecognizer.Command.Execute(gestureRecognizer.CommandParameter);
                }
            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The direct casts throw if an element with that name has a different type.
            _button = (Button)GetTemplateChild("button");
            _boxView = (BoxView)GetTemplateChild("boxView");
        }

        private void UpdateViewState()
        {
            // All three keys must be found in this view's Resources; if any lookup fails, the
            // method leaves colors and visibility unchanged.
            if (Resources.TryGetValue("MediumGreyColor", out var mediumGreyColor) &&
                Resources.TryGetValue("LightBlueColor", out var lightBlueColor) &&
                Resources.TryGetValue("SmokeGreyColor", out var smokeGreyColor))
            {
                var borderColorDisabled = (Color)mediumGreyColor;
                var backgroundColorEnabled = (Color)lightBlueColor;
                var backgroundDisabled = (Color)smokeGreyColor;

                // When disabled, the button gets the smoke grey background and the box view medium
                // grey; when enabled, the button is transparent and the box view light blue.
                if (!IsEnabled)
                {
                    _button.BackgroundColor = backgroundDisabled;
                    _boxView.BackgroundColor = borderColorDisabled;
                }
                else
                {
                    _button.BackgroundColor = Color.Transparent;
                    _boxView.BackgroundColor = backgroundColorEnabled;
                }

                // Visibility follows IsSelected in both branches, so a disabled but selected view
                // still shows the box, in grey.
                _boxView.IsVisible = IsSelected;
            }
        }
    }
}
