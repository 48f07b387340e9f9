/*
 * Builds an icon and a label in a horizontal row 60 high. Each binds to this view's own
 * ImageSource or Title, with the view itself as the binding source, so the row shows whatever the
 * owner sets or binds to those two properties.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A line of a popup menu: icon and title.
    /// </summary>
    public class MenuItemView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(MenuItemView));

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(MenuItemView));

        public MenuItemView()
        {
            // The icon is requested at 24 by 24 whatever the size of its source. The row's spacing
            // of 16 separates it from the title.
            var image = new Image { WidthRequest = 24, HeightRequest = 24 };
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageSource), source: this));
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 16, Padding = new Thickness(16, 0), HeightRequest = 60, Children = { image, title } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
    }
}
