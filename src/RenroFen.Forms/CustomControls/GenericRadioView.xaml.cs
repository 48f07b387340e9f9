using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// Generic radio view.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericRadioView : ContentView
    {
        /// <summary>
        /// The is selected property.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(GenericRadioView), false, BindingMode.TwoWay);

        /// <summary>
        /// The is information visible property.
        /// </summary>
        public static readonly BindableProperty IsInformationVisibleProperty = BindableProperty.Create(nameof(IsInformationVisible), typeof(bool), typeof(GenericRadioView), false, BindingMode.TwoWay);

        /// <summary>
        /// The label property.
        /// </summary>
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(GenericRadioView), null, BindingMode.TwoWay);

        /// <summary>
        /// The description property.
        /// </summary>
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(GenericRadioView), null, BindingMode.TwoWay);

        /// <summary>
        /// The tag property.
        /// </summary>
        public static readonly BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(GenericRadioView), null, BindingMode.TwoWay);

        /// <summary>
        /// Template parts, captured in OnApplyTemplate and updated by UpdateViewState.
        /// </summary>
        private Button _button;
        private BoxView _boxView;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenroFen.Forms.CustomControls.GenericRadioView"/> class.
        /// </summary>
        public GenericRadioView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            get
            {
                return GetValue(TagProperty);
            }

            // Carries caller data with the control; nothing in this control reads it.
            set
            {
                SetValue(TagProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label
        {
            get
            {
                return (string)GetValue(LabelProperty);
            }

            set
            {
                SetValue(LabelProperty, value); ;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }

            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }

            // Two-way by default, so a binding source follows changes made on the control.
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is information visible.
        /// </summary>
        /// <value><c>true</c> if this instance is information visible; otherwise, <c>false</c>.</value>
        public bool IsInformationVisible
        {
            get
            {
                return (bool)GetValue(IsInformationVisibleProperty);
            }

            set
            {
                SetValue(IsInformationVisibleProperty, value);
            }
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only enabled and selected changes affect the template parts, so other property
            // changes skip the colour lookup.
            if (propertyName == IsEnabledProperty.PropertyName || propertyName == IsSelectedProperty.PropertyName)
            {
                // A change raised before OnApplyTemplate has run still reaches UpdateViewState,
                // while _button and _boxView are not yet assigned.
                UpdateViewState();
            }
        }

        /// <summary>
        /// Raises the apply template event.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The names "button" and "boxView" must match the x:Name values in
            // GenericRadioTemplate; renaming either in the XAML makes these lookups fail.
            _button = (Button)GetTemplateChild("button");
            _boxView = (BoxView)GetTemplateChild("boxView");
            UpdateViewState();
        }

        private void UpdateViewState()
        {
            if (_button == null || _boxView == null)
            {
                return;
            }
            // Colours come from this control's own Resources, where the merged
            // GlobalResourceDictionary supplies them; if any of the three keys is missing, the
            // whole update is skipped and the previous look stays.
            if (Resources.TryGetValue("MediumGreyColor", out object colorMediumGrey) && Resources.TryGetValue("LightBlueColor", out object colorLightBlue) && Resources.TryGetValue("SmokeGreyColor", out object colorSmokeGrey))
            {
                Color colorMediumGreyCast = (Color)colorMediumGrey;
                Color colorLightBlueCast = (Color)colorLightBlue;
                Color colorSmokeGreyCast = (Color)colorSmokeGrey;

                // Disabled fills the ring smoke grey and turns the square medium grey; enabled
                // restores a transparent ring and a light blue square.
                if (!IsEnabled)
                {
                    _button.BackgroundColor = colorSmokeGreyCast;
                    _boxView.BackgroundColor = colorMediumGreyCast;
                }
                else
                {
                    _button.BackgroundColor = Color.Transparent;
                    _boxView.BackgroundColor = colorLightBlueCast;
                }

                // Visibility follows IsSelected in both states, so a disabled control still shows
                // its selection, just in grey.
                _boxView.IsVisible = IsSelected;
            }
        }
    }
}
