/*
 * Lays out a horizontal line of three parts: an image sized by ImageWidth and ImageHeight, a
 * vertical stack with the Title label above the Value label, and a 24-wide right arrow. Each child
 * is bound to the matching property of this view, so the line updates as those properties change.
 * The middle stack fills and expands, which pushes the arrow to the right edge.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A line with an image, a key above its value and an optional forward arrow.
    /// </summary>
    public class GenericImageKeyValueView : ContentView
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(GenericImageKeyValueView));

        /// <summary>
        /// The image is 24 by 24 until ImageWidth or ImageHeight is set. The two are independent,
        /// so setting one leaves the other at its default.
        /// </summary>
        public static readonly BindableProperty ImageWidthProperty = BindableProperty.Create(nameof(ImageWidth), typeof(double), typeof(GenericImageKeyValueView), 24d);

        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(nameof(ImageHeight), typeof(double), typeof(GenericImageKeyValueView), 24d);

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GenericImageKeyValueView));

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(GenericImageKeyValueView));

        /// <summary>
        /// True by default, so the arrow shows unless IsArrowVisible is set to false. A hidden
        /// arrow gives up its width to the text stack.
        /// </summary>
        public static readonly BindableProperty IsArrowVisibleProperty = BindableProperty.Create(nameof(IsArrowVisible), typeof(bool), typeof(GenericImageKeyValueView), true);

        public GenericImageKeyValueView()
        {
            var image = new Image { VerticalOptions = LayoutOptions.Center };
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageSource), source: this));
            // Binding the image's WidthRequest and HeightRequest, rather than setting them once,
            // lets a later ImageWidth or ImageHeight change resize it.
            image.SetBinding(WidthRequestProperty, new Binding(nameof(ImageWidth), source: this));
            image.SetBinding(HeightRequestProperty, new Binding(nameof(ImageHeight), source: this));
            var title = new Label();
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            var value = new Label();
            value.SetBinding(Label.TextProperty, new Binding(nameof(Value), source: this));
            var arrow = new Image { Source = "ArrowRight", WidthRequest = 24, VerticalOptions = LayoutOptions.Center };
            arrow.SetBinding(IsVisibleProperty, new Binding(nameof(IsArrowVisible), source: this));
            // Padding is 16 horizontally and 10 vertically, with spacing 16 between the three
            // parts. Spacing 0 in the inner stack keeps the key directly above its value.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 16,
                Padding = new Thickness(16, 10),
                Children = { image, new StackLayout { Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { title, value } }, arrow }
            };
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool IsArrowVisible
        {
            get => (bool)GetValue(IsArrowVisibleProperty);
            set => SetValue(IsArrowVisibleProperty, value);
        }
    }
}
