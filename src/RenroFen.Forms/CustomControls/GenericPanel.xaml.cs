/*
 * Exposes text, a color and an image-visibility flag as bindable properties on a XAML-defined
 * panel. Each color change is copied onto the background of a Grid found by name in the control
 * template, so that template needs a Grid with that name for the color to show.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable CS0108 // member hides inherited member; missing new keyword

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericPanel : ContentView
    {
        public GenericPanel()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(GenericEntryView), null);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Must match the name of the grid in the control template, since the color callback finds
        /// the grid only by this name.
        /// </summary>
        const string ConstantNameMainGrid = "mainGrid";

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create("Color", typeof(Color), typeof(GenericPanel),
                                    null, BindingMode.OneWay,
                                    propertyChanged: OnBannerColorPropertyChanged);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Defaults to true and binds two-way, so changes made on the panel flow back to the bound
        /// source.
        /// </summary>
        public static readonly BindableProperty IsInformationImageVisibleProperty =
            BindableProperty.Create("IsInformationImageVisible", typeof(bool), typeof(GenericPanel), true, defaultBindingMode: BindingMode.TwoWay);

        public bool IsInformationImageVisible
        {
            get => (bool)GetValue(IsInformationImageVisibleProperty);
            set => SetValue(IsInformationImageVisibleProperty, value);
        }

        static void OnBannerColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is GenericPanel genericPanel))
            {
                return;
            }

            // If the template has no Grid under this name, the new color is not applied anywhere.
            if (genericPanel.GetTemplateChild(ConstantNameMainGrid) is Grid mainGrid)
            {
                mainGrid.BackgroundColor = (Color)newvalue;
            }
        }
    }
}
