/*
 * Builds in code the view for one row of a list-style data template. The row is a two-column grid:
 * the left cell holds up to five single-line texts and an optional information icon, the right
 * cell shows a bold quantity, and a thin second row carries a full-width separator. Every
 * displayed value comes from bindings on the row's binding context. Colors and the converter are
 * looked up by key through FindResource, which searches parentValues first and then application
 * resources. Each call to LoadDataTemplate creates a new set of controls.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
        private sealed partial class GenericDetailsWithQuantityLoader
        {
            /// <summary>
            /// Objects searched in array order by FindResource before application resources, so
            /// earlier entries win when the same key appears twice. When this is null, only
            /// application resources are searched.
            /// </summary>
            internal object[] parentValues;

            internal WiringAccessoriesResourceDictionary root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid { RowSpacing = 0.0 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // This second row is fixed at one unit tall and holds only the separator, which
                // makes it a hairline divider.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.0) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The Auto column is only as wide as the quantity text, and the Star column takes
                // the rest. Long labels therefore truncate rather than push the quantity off
                // screen.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var contentLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(16.0, 13.0, 16.0, 13.0),
                    Spacing = 9.0
                };
                Grid.SetRow(contentLayout, 0);
                Grid.SetColumn(contentLayout, 0);

                var labelsLayout = new StackLayout
                {
                    Spacing = 0.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var mainLabel = new Label
                {
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = (Color)FindResource("DarkGreyColor"),
                    FontSize = 16.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                mainLabel.SetBinding(Label.TextProperty, "Label");
                labelsLayout.Children.Add(mainLabel);

                var secondLabel = new Label
                {
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = (Color)FindResource("MediumGreyColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12.0
                };
                secondLabel.SetBinding(Label.TextProperty, "SecondLabel");
                // Visibility follows the same SecondLabel value as the text, passed through the
                // converter stored under that key with parameter "true". The rule that turns the
                // value into visible or hidden lives in that converter.
                secondLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SecondLabel", converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
                labelsLayout.Children.Add(secondLabel);

                var thirdLabel = new Label
                {
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = (Color)FindResource("MediumGreyColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12.0
                };
                thirdLabel.SetBinding(Label.TextProperty, "ThirdLabel");
                thirdLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ThirdLabel", converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
                labelsLayout.Children.Add(thirdLabel);

                var fourthLabel = new Label
                {
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = (Color)FindResource("MediumGreyColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12.0
                };
                fourthLabel.SetBinding(Label.TextProperty, "FourthLabel");
                fourthLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("FourthLabel", converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
                labelsLayout.Children.Add(fourthLabel);

                var fifthLabel = new Label
                {
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = (Color)FindResource("MediumGreyColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12.0
                };
                fifthLabel.SetBinding(Label.TextProperty, "FifthLabel");
                fifthLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("FifthLabel", converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
                labelsLayout.Children.Add(fifthLabel);

                contentLayout.Children.Add(labelsLayout);

                // The icon is shown or hidden by IsInformationVisible alone and sits to the right
                // of the text stack within the same horizontal layout.
                var informationImage = new SvgCachedImage
                {
                    Source = new ImageExtension { ImageName = "BlueInformation" }.ProvideValue(null),
                    HeightRequest = 22.0,
                    WidthRequest = 22.0
                };
                informationImage.SetBinding(VisualElement.IsVisibleProperty, "IsInformationVisible");
                contentLayout.Children.Add(informationImage);

                grid.Children.Add(contentLayout);

                // Because row 0 is Auto, this 64-unit request makes the row at least that tall
                // even when only the main label is visible.
                var quantityLabel = new Label
                {
                    HeightRequest = 64.0,
                    Margin = new Thickness(16.0, 0.0, 16.0, 0.0),
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)FindResource("DarkGreyColor"),
                    FontSize = 16.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                quantityLabel.SetBinding(Label.TextProperty, "Quantity");
                Grid.SetRow(quantityLabel, 0);
                Grid.SetColumn(quantityLabel, 1);
                grid.Children.Add(quantityLabel);

                // No height is set, so the box fills the one-unit row. The 16-unit horizontal
                // margin insets the line from both edges.
                var separator = new BoxView
                {
                    Margin = new Thickness(16.0, 0.0),
                    Color = (Color)FindResource("SmokeGreyColor")
                };
                Grid.SetRow(separator, 1);
                // Spanning both columns runs the divider under the quantity as well as the labels.
                Grid.SetColumnSpan(separator, 2);
                grid.Children.Add(separator);

                return grid;
            }

            /// <summary>
            /// Returns the first value found for the key: parentValues are scanned in order, then
            /// the application dictionary is checked. Returns null when no dictionary holds the
            /// key.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // An entry that is itself a ResourceDictionary is searched directly.
                        // Otherwise, if it is a visual element, its Resources are searched. Any
                        // other kind of entry is skipped.
                        if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
                            return dictionaryValue;
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var elementValue))
                            return elementValue;
                    }
                }

                // Application.Current may be null, and the null-conditional skips this lookup in
                // that case.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // A null here makes the Color casts in LoadDataTemplate throw, while the
                // IValueConverter casts pass a null converter to the bindings.
                return null;
            }
        }
    }
}
