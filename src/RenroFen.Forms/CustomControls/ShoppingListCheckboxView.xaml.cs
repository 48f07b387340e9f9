/*
 * Defines a Xamarin.Forms checkbox view whose state lives in bindable properties, so a bound view
 * model can both feed it and receive changes from it. Each CLR property is a thin wrapper around
 * GetValue and SetValue on its static BindableProperty, so bindings, styles and direct setters all
 * share one value store. The constructor only builds the compiled layout, and every property keeps
 * its declared default until something assigns it.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    /// <inheritdoc />
    /// <summary>
    /// The view for shopping list checkboxes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingListCheckboxView
    {
        /// <summary>
        /// Text, IsSelection, IsChecked, IsEditable and IsEmphasized use TwoWay mode, so a change
        /// made on the view is written back to the bound source, while Description,
        /// ObsoleteDescription and CheckboxCommand are OneWay and only flow from the source.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ShoppingListCheckboxView), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty IsSelectionProperty = BindableProperty.Create(nameof(IsSelection), typeof(bool), typeof(ShoppingListCheckboxView), default(bool), BindingMode.TwoWay);
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(ShoppingListCheckboxView), default(string), BindingMode.OneWay);
        public static readonly BindableProperty ObsoleteDescriptionProperty = BindableProperty.Create(nameof(ObsoleteDescription), typeof(string), typeof(ShoppingListCheckboxView), default(string), BindingMode.OneWay);
        /// <summary>
        /// A nullable bool allows a third, unset state, but the default is true, so an unbound view
        /// starts checked rather than null.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ShoppingListCheckboxView), true, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to true, so the view counts as editable unless a binding or setter turns it
        /// off.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(nameof(IsEditable), typeof(bool), typeof(ShoppingListCheckboxView), true, BindingMode.TwoWay);
        public static readonly BindableProperty IsEmphasizedProperty = BindableProperty.Create(nameof(IsEmphasized), typeof(bool), typeof(ShoppingListCheckboxView), false, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to null, so code reading CheckboxCommand must handle an unbound view having no
        /// command.
        /// </summary>
        public static readonly BindableProperty CheckboxCommandProperty = BindableProperty.Create(nameof(CheckboxCommand), typeof(ICommand), typeof(ShoppingListCheckboxView), null, BindingMode.OneWay);

        public ShoppingListCheckboxView()
        {
            // Builds the compiled layout for this partial class, so it runs before any property
            // value is shown.
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsSelection
        {
            get => (bool)GetValue(IsSelectionProperty);
            set => SetValue(IsSelectionProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string ObsoleteDescription
        {
            get => (string)GetValue(ObsoleteDescriptionProperty);
            set => SetValue(ObsoleteDescriptionProperty, value);
        }

        public bool? IsChecked
        {
            // Casting to bool? lets a stored null read back as null instead of failing, which the
            // plain bool getters cannot do.
            get => (bool?) GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public bool IsEditable
        {
            get => (bool) GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public bool IsEmphasized
        {
            get => (bool) GetValue(IsEmphasizedProperty);
            set => SetValue(IsEmphasizedProperty, value);
        }
        public ICommand CheckboxCommand
        {
            get => (ICommand)GetValue(CheckboxCommandProperty);
            set => SetValue(CheckboxCommandProperty, value);
        }
    }
}
