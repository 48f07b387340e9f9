/*
 * Builds in code the view for one previous-search row: a grid with a search icon, a label showing
 * the item, a forward arrow and a thin divider beneath them. Tapping the grid runs
 * ShowPreviousSearchCommand from the nearest ancestor StackLayout's BindingContext, passing the
 * row's item. Icons come through ImageExtension, and colours through FindResource, which searches
 * parentValues before falling back to application resources.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
        private sealed partial class PreviousSearchItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // Row 0 sizes to its content and row 1 is the one-unit divider. Two fixed 30-wide
                // icon columns flank a star column that takes the remaining width. Zero spacing
                // keeps the divider flush against the content.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = 1 }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 30 },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = 30 }
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // The command is looked up on the first StackLayout above this row. If no ancestor
                // StackLayout has a BindingContext exposing the command, tapping does nothing.
                grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.ShowPreviousSearchCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(StackLayout))));
                // "." binds the row's own data item, so the command receives the same value the
                // label displays.
                grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

                var searchIcon = new SvgCachedImage
                {
                    Source = LoadImage("SearchHeader"),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 18,
                    HeightRequest = 18
                };
                Grid.SetRow(searchIcon, 0);
                Grid.SetColumn(searchIcon, 0);
                grid.Children.Add(searchIcon);

                // Row 0 is Auto, so this 55 request effectively sets the row height.
                var label = new Label
                {
                    HeightRequest = 55,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 1);
                label.SetBinding(Label.TextProperty, new Binding("."));
                // The cast fails if the resource found under this key is not a Color.
                label.TextColor = (Color)FindResource("DarkGreyColor");
                grid.Children.Add(label);

                var forwardIcon = new SvgCachedImage
                {
                    Source = LoadImage("ArrowGoRight"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 18,
                    HeightRequest = 18
                };
                Grid.SetRow(forwardIcon, 0);
                Grid.SetColumn(forwardIcon, 2);
                grid.Children.Add(forwardIcon);

                var boxView = new BoxView();
                Grid.SetRow(boxView, 1);
                // Spanning all three columns stretches the divider across the full row width.
                Grid.SetColumnSpan(boxView, 3);
                boxView.Color = (Color)FindResource("SmokeGreyColor");
                boxView.HeightRequest = 1;
                grid.Children.Add(boxView);

                return grid;
            }

            private static ImageSource LoadImage(string imageName)
            {
                var extension = new ImageExtension { ImageName = imageName };
                // No service provider is passed, so the extension has only ImageName to resolve
                // the image from.
                return (ImageSource)((IMarkupExtension)extension).ProvideValue(null);
            }

            private object FindResource(string key)
            {
                // The first dictionary containing the key wins. Entries that are neither a
                // ResourceDictionary nor a VisualElement are skipped.
                foreach (var parent in parentValues)
                {
                    var resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources;
                    if (resources != null && resources.TryGetValue(key, out var value))
                        return value;
                }
                // The ResourceDictionary indexer throws KeyNotFoundException when the key is
                // absent here too.
                return Application.Current.Resources[key];
            }
        }

        private sealed partial class DataTemplateContext
        {
            internal object[] parentValues;
            internal GlobalResourceDictionary root;
            public DataTemplateContext() { }
        }
    }
}
