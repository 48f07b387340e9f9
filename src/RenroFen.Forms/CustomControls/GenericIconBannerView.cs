/*
 * Lays out a 60-high horizontal banner with 16 padding at each side: a fixed 20-wide information
 * image, then a vertically centered label whose text follows Text.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// An information banner: info icon and text.
    /// </summary>
    public class GenericIconBannerView : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(GenericIconBannerView));

        public GenericIconBannerView()
        {
            var text = new Label { VerticalOptions = LayoutOptions.Center };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            // The image source is a fixed name, so every banner shows the same icon; only the text
            // can be bound.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 16,
                Padding = new Thickness(16, 0),
                HeightRequest = 60,
                Children = { new Image { Source = "InfoBanner", WidthRequest = 20 }, text }
            };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
