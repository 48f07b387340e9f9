/*
 * A 40 by 40 frame with a 20 corner radius, and so a circle, that centers a label bound to Text.
 * Its background turns to the accent color while IsSelected is true and is transparent otherwise.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A round choice showing a short text, filled while selected.
    /// </summary>
    public class CircleView : Frame
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CircleView));

        /// <summary>
        /// The callback runs only when the value changes, so the constructor itself sets the
        /// transparent background that matches the false default.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(CircleView),
            propertyChanged: (bindable, oldValue, newValue) => ((CircleView)bindable).BackgroundColor = (bool)newValue ? Color.Accent : Color.Transparent);

        public CircleView()
        {
            WidthRequest = HeightRequest = 40;
            // Half of the 40 side, which rounds the square frame into a circle.
            CornerRadius = 20;
            Padding = 0;
            HasShadow = false;
            BackgroundColor = Color.Transparent;
            var text = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            Content = text;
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
    }
}
