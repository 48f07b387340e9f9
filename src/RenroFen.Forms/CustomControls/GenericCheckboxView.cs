/*
 * Builds a horizontal line of a checkbox and a vertical stack of texts, with the first text label
 * bound to Text and FontSize. The checkbox mirrors IsChecked and ignores touches, so the checked
 * state changes only when IsChecked is set. Subclasses add their own views to the protected Texts
 * and Line stacks.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A checkbox and its text. Taps go through TapHelper, so the checkbox only shows IsChecked.
    /// </summary>
    public class GenericCheckboxView : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(GenericCheckboxView));

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(GenericCheckboxView));

        /// <summary>
        /// The text size is 16 until FontSize is set.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(GenericCheckboxView), 16d);

        public GenericCheckboxView()
        {
            // InputTransparent passes touches through to the containing view instead of toggling
            // the box, so the box's state comes from IsChecked.
            var checkBox = new CheckBox { InputTransparent = true };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), source: this));
            var text = new Label { VerticalOptions = LayoutOptions.Center };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            text.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            // FillAndExpand makes the texts take the width left after the checkbox, which
            // subclasses rely on when they append to Line.
            Texts = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { text } };
            Line = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { checkBox, Texts } };
            Content = Line;
        }

        /// <summary>
        /// The texts beside the checkbox and the whole line, for views that add to them.
        /// </summary>
        protected StackLayout Texts { get; }

        protected StackLayout Line { get; }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
    }
}
