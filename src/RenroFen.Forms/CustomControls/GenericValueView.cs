/*
 * A horizontal row whose label and check box bind to this view's own Text and IsSelected, with the
 * view itself as the binding source, so an owner sets or binds those properties and the inner
 * controls follow. Only IsAlreadyUsed does more than feed a child control: its change handler sets
 * the opacity of the whole row.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// One choice of a list: its text, checked while selected, dimmed when already used elsewhere.
    /// </summary>
    public class GenericValueView : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(GenericValueView));

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(GenericValueView));

        /// <summary>
        /// A change to true drops opacity to 0.5 and a change to false restores 1. The default
        /// false raises no change, so a new row keeps the usual opacity of 1.
        /// </summary>
        public static readonly BindableProperty IsAlreadyUsedProperty = BindableProperty.Create(nameof(IsAlreadyUsed), typeof(bool), typeof(GenericValueView),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericValueView)bindable).Opacity = (bool)newValue ? 0.5 : 1);

        public GenericValueView()
        {
            var text = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            // InputTransparent stops taps from toggling the box directly, so the tick only
            // reflects IsSelected as the owner sets it.
            var check = new CheckBox { InputTransparent = true };
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsSelected), source: this));
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(16, 0), HeightRequest = 60, Children = { text, check } };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsAlreadyUsed
        {
            get => (bool)GetValue(IsAlreadyUsedProperty);
            set => SetValue(IsAlreadyUsedProperty, value);
        }
    }
}
