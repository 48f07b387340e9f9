/*
 * Extends the checkbox line built by the base class. The base text label turns bold while
 * IsEmphasized is true, a 12-size description label is added below it, and a right-arrow image is
 * appended at the end of the line. The arrow shows while IsArrowVisible is true and has its own
 * tap recognizer bound to ArrowCommand and ArrowCommandParameter, separate from whatever handles
 * taps on the line as a whole.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A checkbox line with a description, optionally emphasized, and an optional arrow with its
    /// own command.
    /// </summary>
    public class GenericCheckboxTitleView : GenericCheckboxView
    {
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(GenericCheckboxTitleView));

        public static readonly BindableProperty IsEmphasizedProperty = BindableProperty.Create(nameof(IsEmphasized), typeof(bool), typeof(GenericCheckboxTitleView));

        public static readonly BindableProperty IsArrowVisibleProperty = BindableProperty.Create(nameof(IsArrowVisible), typeof(bool), typeof(GenericCheckboxTitleView));

        public static readonly BindableProperty ArrowCommandProperty = BindableProperty.Create(nameof(ArrowCommand), typeof(ICommand), typeof(GenericCheckboxTitleView));

        public static readonly BindableProperty ArrowCommandParameterProperty = BindableProperty.Create(nameof(ArrowCommandParameter), typeof(object), typeof(GenericCheckboxTitleView));

        /// <summary>
        /// Runs after the base constructor, so Texts and Line already exist. The first child of
        /// Texts is the base label bound to Text, and this constructor relies on that position to
        /// bold the right label.
        /// </summary>
        public GenericCheckboxTitleView()
        {
            ((Label)Texts.Children[0]).SetBinding(Label.FontAttributesProperty, new Binding(nameof(IsEmphasized), source: this, converter: new EmphasisConverter()));
            var description = new Label { FontSize = 12 };
            description.SetBinding(Label.TextProperty, new Binding(nameof(Description), source: this));
            // Added after the text label, so the description sits underneath it in the vertical
            // Texts stack.
            Texts.Children.Add(description);

            var arrow = new Image { Source = "ArrowRight", WidthRequest = 24 };
            arrow.SetBinding(IsVisibleProperty, new Binding(nameof(IsArrowVisible), source: this));
            var arrowTap = new TapGestureRecognizer();
            // Command and parameter are bindings, so a command that is set later or changed at run
            // time still reaches the recognizer.
            arrowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(ArrowCommand), source: this));
            arrowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(ArrowCommandParameter), source: this));
            arrow.GestureRecognizers.Add(arrowTap);
            // Appended after Texts, which fills and expands, so the 24-wide arrow is pushed to the
            // right end of the line.
            Line.Children.Add(arrow);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public bool IsEmphasized
        {
            get => (bool)GetValue(IsEmphasizedProperty);
            set => SetValue(IsEmphasizedProperty, value);
        }

        public bool IsArrowVisible
        {
            get => (bool)GetValue(IsArrowVisibleProperty);
            set => SetValue(IsArrowVisibleProperty, value);
        }

        public ICommand ArrowCommand
        {
            get => (ICommand)GetValue(ArrowCommandProperty);
            set => SetValue(ArrowCommandProperty, value);
        }

        public object ArrowCommandParameter
        {
            get => GetValue(ArrowCommandParameterProperty);
            set => SetValue(ArrowCommandParameterProperty, value);
        }

        /// <summary>
        /// Turns a bool into font attributes: true gives Bold, while false or any non-bool value,
        /// null included, gives None.
        /// </summary>
        private class EmphasisConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => value is bool isEmphasized && isEmphasized ? FontAttributes.Bold : FontAttributes.None;

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => throw new System.NotImplementedException();
        }
    }
}
