/*
 * Builds a 60-high horizontal line with 16 padding at each side: a fixed plus label, then a label
 * whose text follows Title, both vertically centered.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// The "add" line closing a list: a plus sign and its title.
    /// </summary>
    public class GenericAddItemView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GenericAddItemView));

        public GenericAddItemView()
        {
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            // Spacing 16 separates the plus sign from the title. This view adds no tap handling of
            // its own.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 16,
                Padding = new Thickness(16, 0),
                HeightRequest = 60,
                Children = { new Label { Text = "+", VerticalOptions = LayoutOptions.Center }, title }
            };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
