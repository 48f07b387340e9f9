/*
 * Builds, in code, one row of a partner list: a grid with a logo, a name with a "coming soon"
 * caption, an open-browser icon and a separator line. Each part binds to the row item's
 * IsAvailable, Logo or Name. A tap on the row goes through TapHelper to
 * GoToExternalPartnerCommand, passing the item itself. Colours and the converter come from
 * FindResource, which looks in parentValues before the application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
        public GlobalResourceDictionary ()
        {
            // Loads the compiled XAML content of this dictionary; it has to run before any of its
            // resources can be read.
            InitializeComponent ();
        }

        private sealed partial class ExternalPartnerTemplate
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    HeightRequest = 62
                };
                // Greys out and disables the whole row, separator included, while the partner is
                // unavailable.
                grid.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsAvailable"));
                // The command sits on the list's binding context, not on the item. So the binding
                // climbs to the nearest StackLayout ancestor. textStack is a child of this grid,
                // not an ancestor, so it is never matched.
                grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToExternalPartnerCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))));
                // "." passes the bound item itself as the parameter, so the command knows which
                // partner was tapped.
                grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                // The two rows, 60 + 1 = 61, fit inside the grid's requested height of 62.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                // The outer columns size to the logo and the icon; the middle column takes all
                // remaining width for the text.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var logo = new CachedImage
                {
                    Margin = new Thickness(16, 0, 0, 0),
                    WidthRequest = 48,
                    HeightRequest = 48,
                    Aspect = Aspect.AspectFit
                };
                Grid.SetRow(logo, 0);
                Grid.SetColumn(logo, 0);
                logo.SetBinding(CachedImage.SourceProperty, new Binding("Logo"));
                grid.Children.Add(logo);

                var textStack = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(10, 0, 0, 0),
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(textStack, 0);
                Grid.SetColumn(textStack, 1);

                var nameLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.End,
                    FontSize = 16,
                    TextColor = (Color)FindResource("DarkGreyColor")
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));

                // This trigger and the next one switch the name colour: dark grey when IsAvailable
                // is true, medium grey when it is false. The colour set above covers the time
                // before either trigger applies.
                var availableTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsAvailable"),
                    Value = "True"
                };
                availableTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("DarkGreyColor") });
                nameLabel.Triggers.Add(availableTrigger);

                var unavailableTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsAvailable"),
                    Value = "False"
                };
                unavailableTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("MediumGreyColor") });
                nameLabel.Triggers.Add(unavailableTrigger);
                textStack.Children.Add(nameLabel);

                var comingSoonLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Start
                };
                // ProvideValue is called with no service provider, and its result is used as the
                // binding for the caption's text.
                comingSoonLabel.SetBinding(Label.TextProperty,
                    new TranslateExtension { Text = "ShoppingListExternalPartnerComingSoon" }.ProvideValue(null));
                comingSoonLabel.FontSize = 12;
                comingSoonLabel.TextColor = (Color)FindResource("MediumGreyColor");
                // The inverse converter shows the caption only while the partner is unavailable,
                // the opposite of openIcon.
                comingSoonLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsAvailable", converter: (IValueConverter)FindResource("InverseBoolConverter")));
                textStack.Children.Add(comingSoonLabel);
                grid.Children.Add(textStack);

                var openIcon = new SvgCachedImage
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 16, 0),
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "OpenBrowserOrange" }).ProvideValue(null),
                    WidthRequest = 20,
                    HeightRequest = 20
                };
                Grid.SetRow(openIcon, 0);
                Grid.SetColumn(openIcon, 2);
                openIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAvailable"));
                grid.Children.Add(openIcon);

                // TranslationY shifts the line down by one unit, into the space between the 61
                // units of rows and the requested 62. Its 16-unit side margins match the logo's
                // left inset and the icon's right inset.
                var separator = new BoxView
                {
                    TranslationY = 1,
                    HeightRequest = 1,
                    Margin = new Thickness(16, 0),
                    Color = (Color)FindResource("SmokeGreyColor")
                };
                Grid.SetRow(separator, 1);
                // Spanning all three columns makes the line run under the logo, the text and the
                // icon.
                Grid.SetColumnSpan(separator, 3);
                Grid.SetColumn(separator, 0);
                grid.Children.Add(separator);

                return grid;
            }

            /// <summary>
            /// Returns the first match among parentValues, in their order, so a key such as
            /// "DarkGreyColor" found there takes precedence over the application resources. If no
            /// parent has the key, the application indexer is used without a TryGetValue check.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                        return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
