/*
 * Lays out a horizontal line of a 32 by 32 icon pinned to the top and a vertical stack of four
 * labels: title, description, second description and message. CreateLabel binds the text and
 * visibility of each label to one of this view's string properties, so empty fields can drop out
 * of the stack. The title also takes its font attributes from TitleFontAttributes, and the
 * message's visibility is taken over by IsMessageVisible.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A tappable line: icon, title, up to two descriptions and an optional warning message.
    /// </summary>
    public class GenericImageDetailsView : ContentView
    {
        public static readonly BindableProperty IconNameProperty = BindableProperty.Create(nameof(IconName), typeof(ImageSource), typeof(GenericImageDetailsView));

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GenericImageDetailsView));

        public static readonly BindableProperty TitleFontAttributesProperty = BindableProperty.Create(nameof(TitleFontAttributes), typeof(FontAttributes), typeof(GenericImageDetailsView), FontAttributes.None);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(GenericImageDetailsView));

        public static readonly BindableProperty SecondDescriptionProperty = BindableProperty.Create(nameof(SecondDescription), typeof(string), typeof(GenericImageDetailsView));

        public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(GenericImageDetailsView));

        public static readonly BindableProperty IsMessageVisibleProperty = BindableProperty.Create(nameof(IsMessageVisible), typeof(bool), typeof(GenericImageDetailsView));

        public GenericImageDetailsView()
        {
            // Start alignment keeps the icon beside the title when the descriptions make the text
            // stack taller than the icon.
            var icon = new Image { WidthRequest = 32, HeightRequest = 32, VerticalOptions = LayoutOptions.Start };
            // IconName holds an ImageSource, so it takes any image source and not only a file
            // name.
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(IconName), source: this));
            var texts = new StackLayout { Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
            texts.Children.Add(CreateLabel(nameof(Title)));
            // Children[0] is the title label just added; the bound TitleFontAttributes defaults to
            // None.
            texts.Children[0].SetBinding(Label.FontAttributesProperty, new Binding(nameof(TitleFontAttributes), source: this));
            texts.Children.Add(CreateLabel(nameof(Description)));
            texts.Children.Add(CreateLabel(nameof(SecondDescription)));
            var message = CreateLabel(nameof(Message));
            // SetBinding on a property that already has a binding replaces that binding, so this
            // drops the nullity binding that CreateLabel put on IsVisible. The message shows only
            // while IsMessageVisible is true, whatever its text.
            message.SetBinding(IsVisibleProperty, new Binding(nameof(IsMessageVisible), source: this));
            texts.Children.Add(message);
            // Padding is 16 horizontally and 13 vertically, with spacing 16 between icon and
            // texts; the texts fill the remaining width.
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 16, Padding = new Thickness(16, 13), Children = { icon, texts } };
        }

        /// <summary>
        /// A label showing one text property, hidden while that text is empty.
        /// </summary>
        private Label CreateLabel(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(path, source: this));
            // Visibility comes from ObjectNullityToBoolConverter on the same path with the string
            // parameter true, so that converter's rule decides when the label is hidden.
            label.SetBinding(IsVisibleProperty, new Binding(path, source: this, converter: new Converters.ObjectNullityToBoolConverter(), converterParameter: "true"));
            return label;
        }

        public ImageSource IconName
        {
            get => (ImageSource)GetValue(IconNameProperty);
            set => SetValue(IconNameProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public FontAttributes TitleFontAttributes
        {
            get => (FontAttributes)GetValue(TitleFontAttributesProperty);
            set => SetValue(TitleFontAttributesProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string SecondDescription
        {
            get => (string)GetValue(SecondDescriptionProperty);
            set => SetValue(SecondDescriptionProperty, value);
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public bool IsMessageVisible
        {
            get => (bool)GetValue(IsMessageVisibleProperty);
            set => SetValue(IsMessageVisibleProperty, value);
        }
    }
}
