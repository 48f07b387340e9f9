/*
 * Turns a list of items into a stack of GenericCheckboxView controls through BindableLayout.
 * Setting ItemsSource hands the list to BindableLayout, which builds one checkbox per item from
 * the template made in the constructor. Each checkbox binds Text, IsChecked and IsEnabled to its
 * item, and gets the stack's Command through TapHelper with the item as parameter. Items without
 * those properties leave the bindings unresolved.
 */
using System.Collections;
using System.Windows.Input;
using RenroFen.Forms.Helpers;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// One checkbox per item (its Text and IsChecked), stacked; a tap runs Command with the item.
    /// </summary>
    public class CheckboxVerticalStackView : StackLayout
    {
        /// <summary>
        /// BindableLayout builds the children from the new list each time ItemsSource changes, so
        /// assigning a different list replaces the checkboxes.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CheckboxVerticalStackView),
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemsSource(bindable, (IEnumerable)newValue));

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CheckboxVerticalStackView));

        public CheckboxVerticalStackView()
        {
            BindableLayout.SetItemTemplate(this, new DataTemplate(() =>
            {
                var checkbox = new GenericCheckboxView();
                checkbox.SetBinding(GenericCheckboxView.TextProperty, "Text");
                checkbox.SetBinding(GenericCheckboxView.IsCheckedProperty, "IsChecked");
                checkbox.SetBinding(IsEnabledProperty, "IsEnabled");
                // This binding's source is the stack rather than the item, so every checkbox
                // shares the one Command even though its BindingContext is its own item.
                checkbox.SetBinding(TapHelper.CommandProperty, new Binding(nameof(Command), source: this));
                // The path "." passes the item itself, so the command can tell which checkbox was
                // tapped.
                checkbox.SetBinding(TapHelper.CommandParameterProperty, ".");
                return checkbox;
            }));
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
