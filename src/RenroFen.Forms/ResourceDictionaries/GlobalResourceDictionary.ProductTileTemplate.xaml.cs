/*
 * Builds, in code, the tile shown for each product in a collection. The tile is a grid whose tap
 * runs the product-page command taken from the enclosing CollectionView's binding context. It
 * holds an image, a bold reference and a three-line description, with a flag badge over its
 * top-left corner and thin separators on its right and bottom. LoadDataTemplate returns a new view
 * tree on each call. Every colour and converter it uses comes from FindResource, which searches
 * the loader's parent dictionaries before the application's resources.
 */
using DataLayer.Valvovan.Catalog;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries {
    public partial class GlobalResourceDictionary : ResourceDictionary {
        private sealed partial class ProductTileLoader {
            internal object LoadDataTemplate() {
                var grid = new Grid {
                    StyleId = "grid",
                    RowSpacing = 0d,
                    ColumnSpacing = 0d,
                    Padding = new Thickness(0d)
                };
                // The command binding climbs to the nearest CollectionView ancestor because the
                // tile's own BindingContext is a product item. The item's Id, bound next, is
                // passed as the command parameter, so the command receives the tapped product's
                // Id.
                grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToProductPageCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("Id"));
                // The grid has four auto rows, a star column and a one-unit column: row 0 holds
                // the content and flag, row 3 the bottom separator, and column 1 the side
                // separator spanning all four rows.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d) });

                var contentLayout = new StackLayout {
                    HeightRequest = 245d,
                    Margin = new Thickness(16d)
                };
                Grid.SetRow(contentLayout, 0);
                Grid.SetColumn(contentLayout, 0);

                var imageLayout = new StackLayout {
                    WidthRequest = 155d,
                    HeightRequest = 155d
                };
                // If the image at the bound ImageUrl fails to load, the NoImageFound image
                // provided by ImageExtension is shown instead.
                var productImage = new SvgCachedImage {
                    Margin = new Thickness(20d),
                    ErrorPlaceholder = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "NoImageFound" }).ProvideValue(null),
                    WidthRequest = 110d,
                    HeightRequest = 110d
                };
                Grid.SetRow(productImage, 0);
                productImage.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl"));
                imageLayout.Children.Add(productImage);
                contentLayout.Children.Add(imageLayout);

                var referenceLabel = new Label {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)FindResource("DarkGreyColor"),
                    FontSize = 15d
                };
                referenceLabel.SetBinding(Label.TextProperty, new Binding("Reference"));
                Grid.SetRow(referenceLabel, 1);
                Grid.SetColumn(referenceLabel, 0);
                contentLayout.Children.Add(referenceLabel);

                var descriptionLabel = new Label {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    TextColor = (Color)FindResource("MediumGreyColor"),
                    FontSize = 14d
                };
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                Grid.SetRow(descriptionLabel, 2);
                Grid.SetColumn(descriptionLabel, 0);
                contentLayout.Children.Add(descriptionLabel);
                grid.Children.Add(contentLayout);

                // The flag is added to the grid after contentLayout in the same cell, with Start
                // alignment on both axes. It is therefore drawn over the tile's top-left corner
                // rather than stretched across the cell.
                var flagLabel = new Label {
                    Margin = new Thickness(0d),
                    TextTransform = TextTransform.Uppercase,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = 14d,
                    Padding = new Thickness(6d, 2d),
                    BackgroundColor = (Color)FindResource("LightBlueColor"),
                    TextColor = Color.White
                };
                Grid.SetRow(flagLabel, 0);
                Grid.SetColumn(flagLabel, 0);
                flagLabel.SetBinding(Label.TextProperty, new Binding("FlagText"));
                // Visibility follows FlagText through the ObjectNullityToBoolConverter resource
                // with parameter "True", so the badge's text and its display depend on the same
                // property.
                flagLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("FlagText",
                    converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"),
                    converterParameter: "True"));
                // While FlagType equals Discontinued, the setter replaces the LightBlueColor
                // background with MediumGreyColor. When FlagType becomes any other value, the
                // trigger reverts to the LightBlueColor set above.
                var flagTypeTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("FlagType"),
                    Value = ValvovanProductFlagType.Discontinued
                };
                flagTypeTrigger.Setters.Add(new Setter {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("MediumGreyColor")
                });
                flagLabel.Triggers.Add(flagTypeTrigger);
                grid.Children.Add(flagLabel);

                var bottomSeparator = new BoxView {
                    Color = (Color)FindResource("SmokeGreyColor"),
                    HeightRequest = 1d
                };
                // Spanning both columns makes the bottom line also run under the one-unit column
                // that holds the side separator.
                Grid.SetColumnSpan(bottomSeparator, 2);
                Grid.SetRow(bottomSeparator, 3);
                grid.Children.Add(bottomSeparator);

                var sideSeparator = new BoxView {
                    Color = (Color)FindResource("SmokeGreyColor"),
                    HeightRequest = 1d
                };
                Grid.SetColumn(sideSeparator, 1);
                Grid.SetRowSpan(sideSeparator, 4);
                grid.Children.Add(sideSeparator);

                return grid;
            }

            /// <summary>
            /// Looks up key in each ResourceDictionary in parentValues in order and returns the
            /// first match, so earlier dictionaries win over later ones; entries that are not
            /// dictionaries are skipped. Only when none has the key does it fall back to the
            /// application's resources. It returns null if the key is absent there too, and a null
            /// result cannot be unboxed by the Color casts in LoadDataTemplate.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value)) {
                            return value;
                        }
                    }
                }
                object applicationValue = null;
                // The null-conditional calls leave applicationValue null when there is no current
                // application or it has no resource dictionary.
                Application.Current?.Resources?.TryGetValue(key, out applicationValue);
                return applicationValue;
            }
        }
    }
}
