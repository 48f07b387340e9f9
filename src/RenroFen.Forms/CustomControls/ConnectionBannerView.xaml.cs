/*
 * Exposes a banner view whose text, link text, two visibility flags and a login command are
 * bindable properties, so a page or its view model can drive it through data binding. Each CLR
 * property only reads or writes the value store behind its BindableProperty, which bindings,
 * styles and the compiled XAML loaded in the constructor also use.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectionBannerView : ContentView
    {
        #region Public properties

        /// <summary>
        /// Null until set, because its BindableProperty is created without a default value.
        /// </summary>
        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string LinkText
        {
            get => (string) GetValue(LinkTextProperty);
            set => SetValue(LinkTextProperty, value);
        }

        public bool IsBannerNoConnectionVisible
        {
            get => (bool) GetValue(IsBannerNoConnectionVisibleProperty);
            set => SetValue(IsBannerNoConnectionVisibleProperty, value);
        }

        public bool IsBannerLoginVisible
        {
            get => (bool) GetValue(IsBannerLoginVisibleProperty);
            set => SetValue(IsBannerLoginVisibleProperty, value);
        }

        public System.Windows.Input.ICommand GoToLoginCommand
        {
            get => (System.Windows.Input.ICommand) GetValue(GoToLoginCommandProperty);
            set => SetValue(GoToLoginCommandProperty, value);
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Two-way mode means a value changed on the view side is also written back to the bound
        /// source.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ConnectionBannerView), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty LinkTextProperty =
            BindableProperty.Create(nameof(LinkText), typeof(string), typeof(ConnectionBannerView), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to false, so this flag stays off until a binding or setter changes it.
        /// </summary>
        public static readonly BindableProperty IsBannerNoConnectionVisibleProperty =
            BindableProperty.Create(nameof(IsBannerNoConnectionVisible), typeof(bool), typeof(ConnectionBannerView), false, BindingMode.TwoWay);

        public static readonly BindableProperty IsBannerLoginVisibleProperty =
            BindableProperty.Create(nameof(IsBannerLoginVisible), typeof(bool), typeof(ConnectionBannerView), false, BindingMode.TwoWay);

        /// <summary>
        /// Uses the default one-way mode with no default value, so the command is null until one is
        /// bound.
        /// </summary>
        public static readonly BindableProperty GoToLoginCommandProperty =
            BindableProperty.Create(nameof(GoToLoginCommand), typeof(System.Windows.Input.ICommand), typeof(ConnectionBannerView));

        #endregion

        public ConnectionBannerView()
        {
            // Loads the compiled XAML; the static BindableProperty fields already exist by then,
            // so bindings in that XAML can resolve them.
            InitializeComponent();
        }
    }
}
