/*
 * Lays out a two-column grid: an SVG icon in an Auto-width column and a vertically centered title
 * filling the rest. The icon's source and style and the title's text are bound to this view's
 * Icon, ImageStyle and Title, so setting those properties updates the children as they change.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A document line: its icon, styled with ImageStyle, and its title.
    /// </summary>
    public class CustomControlGridView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomControlGridView));

        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(CustomControlGridView));

        public static readonly BindableProperty ImageStyleProperty = BindableProperty.Create(nameof(ImageStyle), typeof(Style), typeof(CustomControlGridView));

        public CustomControlGridView()
        {
            var icon = new SvgCachedImage();
            icon.SetBinding(SvgCachedImage.SourceProperty, new Binding(nameof(Icon), source: this));
            // The icon's whole Style is bound, so its size and other settings come from ImageStyle
            // rather than from this view.
            icon.SetBinding(StyleProperty, new Binding(nameof(ImageStyle), source: this));
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            // The icon stays in column 0 by default. Only the title needs a column set, which puts
            // it in the star-width column that takes the remaining width.
            Grid.SetColumn(title, 1);
            Content = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } }, Children = { icon, title } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Style ImageStyle
        {
            get => (Style)GetValue(ImageStyleProperty);
            set => SetValue(ImageStyleProperty, value);
        }
    }
}
