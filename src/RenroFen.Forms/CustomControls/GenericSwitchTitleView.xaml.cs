/*
 * Defines a reusable content view whose title text, title margin, selection state, bottom-border
 * visibility and emphasis are bindable properties, so pages and view models can set or bind them.
 * Each CLR property only forwards to GetValue or SetValue on its static descriptor, so bindings,
 * styles and direct assignments share one stored value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericSwitchTitleView : ContentView
    {
        /// <summary>
        /// No default value is given, so Title is null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(GenericSwitchTitleView));

        /// <summary>
        /// Two-way by default, so a binding writes changes made on the view back to its source
        /// without Mode=TwoWay; unbound, it starts true.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
            nameof(IsSelected),
            typeof(bool),
            typeof(GenericSwitchTitleView),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The default indents the title 16 units on the left only, in left, top, right, bottom
        /// order.
        /// </summary>
        public static readonly BindableProperty TitleMarginProperty = BindableProperty.Create(
            nameof(TitleMargin),
            typeof(Thickness),
            typeof(GenericSwitchTitleView),
            new Thickness(16, 0, 0, 0));

        public static readonly BindableProperty IsBottomBorderVisibleProperty = BindableProperty.Create(
            nameof(IsBottomBorderVisible),
            typeof(bool),
            typeof(GenericSwitchTitleView),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsEmphasizedProperty = BindableProperty.Create(
            nameof(IsEmphasized),
            typeof(bool),
            typeof(GenericSwitchTitleView),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        public GenericSwitchTitleView()
        {
            // Loads the compiled XAML and creates the child elements, so it must run before the
            // view is used.
            InitializeComponent();
        }

        public bool IsEmphasized
        {
            get => (bool)GetValue(IsEmphasizedProperty);
            set => SetValue(IsEmphasizedProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public Thickness TitleMargin
        {
            get => (Thickness)GetValue(TitleMarginProperty);
            set => SetValue(TitleMarginProperty, value);
        }

        public bool IsBottomBorderVisible
        {
            get => (bool)GetValue(IsBottomBorderVisibleProperty);
            set => SetValue(IsBottomBorderVisibleProperty, value);
        }
    }
}
