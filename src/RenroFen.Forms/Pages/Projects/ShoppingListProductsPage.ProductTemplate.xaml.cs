/*
 * Builds in code the view for one shopping-list product row. The row is a four-row, three-column
 * grid holding a tappable bordered check box, the product image, reference and description labels,
 * a quantity stepper with a total price, and a bottom divider. Most child views bind to the
 * product item that becomes the row's binding context. Commands and price visibility bind through
 * collectionView to the page's view model, so taps and quantity changes go back to it. Colours are
 * read from the page's Resources, so those keys must exist when the template is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Svg.Forms;

using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Projects;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ShoppingListProductsPage : BasePage<ShoppingListProductsViewModel>
    {
        #region Data Template

        /// <summary>
        /// Each call creates a new, unshared view tree, so every row gets its own controls and
        /// triggers.
        /// </summary>
        private View LoadDataTemplate()
        {
            // Rows, top to bottom: check box and reference (Auto), description (Star, takes the
            // leftover height), quantity and price (Auto), and a 1-unit divider. Columns: check
            // box, image, then text filling the rest.
            Grid grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1) }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // A 3x3 grid with 1-unit edges around a 24x24 centre cell, so the box measures 26x26
            // with the borders in the outer cells.
            Grid gridProductCheck = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(16, 16, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1) },
                    new RowDefinition { Height = new GridLength(24) },
                    new RowDefinition { Height = new GridLength(1) }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1) },
                    new ColumnDefinition { Width = new GridLength(24) },
                    new ColumnDefinition { Width = new GridLength(1) }
                }
            };

            // The row's binding context is the product, so the command has to be found through
            // collectionView's BindingContext. The "." parameter passes the product itself.
            gridProductCheck.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: collectionView));
            gridProductCheck.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

            // HeightRequest has little effect here, because each border's real size comes from the
            // 1-unit cells and spans it is placed in.
            BoxView boxViewBorderTop = new BoxView { HeightRequest = 1, Color = (Color)Resources["MediumGreyColor"] };
            BoxView boxViewBorderLeft = new BoxView { HeightRequest = 1, Color = (Color)Resources["MediumGreyColor"] };
            BoxView boxViewBorderBottom = new BoxView { HeightRequest = 1, Color = (Color)Resources["MediumGreyColor"] };
            BoxView boxViewBorderRight = new BoxView { HeightRequest = 1, Color = (Color)Resources["MediumGreyColor"] };

            // The overload is (view, left, right, top, bottom), with exclusive right and bottom.
            // Top spans columns 0–2 of row 0, left spans rows 0–2 of column 0, and bottom and
            // right mirror them.
            gridProductCheck.Children.Add(boxViewBorderTop, 0, 3, 0, 1);
            gridProductCheck.Children.Add(boxViewBorderLeft, 0, 1, 0, 3);
            gridProductCheck.Children.Add(boxViewBorderBottom, 0, 3, 2, 3);
            gridProductCheck.Children.Add(boxViewBorderRight, 2, 3, 0, 3);

            // The coloured fill inside the centre cell. Its background colour comes only from the
            // triggers below.
            BoxView outerCircle = new BoxView
            {
                WidthRequest = 18,
                HeightRequest = 14
            };

            outerCircle.SetBinding(IsVisibleProperty, "IsEnabled");

            // Selected and enabled gives a light-blue fill, the background for the white check
            // mark.
            outerCircle.Triggers.Add(new MultiTrigger(typeof(BoxView))
            {
                Conditions =
                    {
                        new BindingCondition { Binding = new Binding("IsSelected"), Value = "True" },
                        new BindingCondition { Binding = new Binding("IsEnabled"), Value = "True" }
                    },
                Setters =
                    {
                        new Setter
                        {
                            Property = VisualElement.BackgroundColorProperty,
                            Value = (Color)Resources["LightBlueColor"]
                        }
                    }
            });

            // Unselected but enabled gives a plain white fill inside the grey border.
            outerCircle.Triggers.Add(new MultiTrigger(typeof(BoxView))
            {
                Conditions =
                    {
                        new BindingCondition { Binding = new Binding("IsSelected"), Value = "False" },
                        new BindingCondition { Binding = new Binding("IsEnabled"), Value = "True" }
                    },
                Setters =
                    {
                        new Setter
                        {
                            Property = VisualElement.BackgroundColorProperty,
                            Value = Color.White
                        }
                    }
            });

            outerCircle.Triggers.Add(new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("IsEnabled"),
                Value = "False",
                Setters =
                    {
                        new Setter
                        {
                            Property = VisualElement.BackgroundColorProperty,
                            Value = (Color)Resources["SmokeGreyColor"]
                        }
                    }
            });

            // Products that aren't editable get the same grey fill as disabled ones.
            outerCircle.Triggers.Add(new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("IsEditable"),
                Value = "False",
                Setters =
                    {
                        new Setter
                        {
                            Property = VisualElement.BackgroundColorProperty,
                            Value = (Color)Resources["SmokeGreyColor"]
                        }
                    }
            });

            gridProductCheck.Children.Add(outerCircle, 1, 1);

            // Added after outerCircle in the same cell, so it is drawn on top of the fill.
            SvgCachedImage cachedImageChecked = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 18,
                HeightRequest = 14,
                Source = GetImage("WhiteCheck")
            };
            // The check mark appears only while the product is selected.
            cachedImageChecked.SetBinding(IsVisibleProperty, "IsSelected");

            gridProductCheck.Children.Add(cachedImageChecked, 1, 1);

            grid.Children.Add(gridProductCheck, 0, 0);

            // A fixed 82x82 image with a 16 margin. If the image can't be loaded, the NoImageFound
            // placeholder is shown instead.
            SvgCachedImage cachedImage = new SvgCachedImage
            {
                Margin = 16,
                ErrorPlaceholder = GetImage("NoImageFound"),
                WidthRequest = 82,
                HeightRequest = 82
            };

            cachedImage.SetBinding(SvgCachedImage.SourceProperty, "ImageUrl");

            // Spans column 1 over rows 0 and 1, so the image sits beside both the reference and
            // the description.
            grid.Children.Add(cachedImage, 1, 2, 0, 2);

            Label labelReference = new Label
            {
                TextColor = (Color)Resources["DarkGreyColor"],
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 16, 16, 0),
            };

            labelReference.SetBinding(Label.TextProperty, "Reference");

            // The reference sits beside the check box in the top Auto row, and the description
            // goes below it in the Star row.
            grid.Children.Add(labelReference, 2, 0);

            Label labelDescription = new Label
            {
                TextColor = (Color)Resources["MediumGreyColor"],
                FontSize = 12,
                Margin = new Thickness(0, 0, 16, 16)
            };

            labelDescription.SetBinding(Label.TextProperty, "Description");

            grid.Children.Add(labelDescription, 2, 1);

            StackLayout stackLayoutQuantityPrice = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(16, 0, 0, 0)
            };

            // The stepper's minimum, maximum and current quantity all come from the product, and
            // each change calls the view model's QuantityChangedCommand.
            QuantityView quantityView = new QuantityView();

            quantityView.SetBinding(QuantityView.MinimumProperty, "MinimumQuantity");
            quantityView.SetBinding(QuantityView.MaximumProperty, "MaximumQuantity");
            quantityView.SetBinding(QuantityView.QuantityProperty, "Quantity");
            quantityView.Margin = new Thickness(0, 0, 0, 20);
            quantityView.SetBinding(QuantityView.QuantityChangedCommandProperty, new Binding("BindingContext.QuantityChangedCommand", source: collectionView));

            // The quantity can only be edited while the product is selected.
            quantityView.SetBinding(IsEnabledProperty, "IsSelected");

            stackLayoutQuantityPrice.Children.Add(quantityView);

            Label labelPrice = new Label
            {
                WidthRequest = 96,
                Margin = new Thickness(16, 0, 16, 0),
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = (Color)Resources["DarkGreyColor"],
                FontAttributes = FontAttributes.Bold
            };

            // Visibility is one view-model flag shared by every row, while the price text itself
            // comes from each product.
            labelPrice.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsPriceVisible", source: collectionView));
            labelPrice.SetBinding(Label.TextProperty, "TotalPriceValue");
            stackLayoutQuantityPrice.Children.Add(labelPrice);

            // Spans columns 1–2 of row 2, so the stepper lines up under the image and not under
            // the check box.
            grid.Children.Add(stackLayoutQuantityPrice, 1, 3, 2, 3);

            BoxView boxViewDivider = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = (Color)Resources["SmokeGreyColor"],
                Margin = new Thickness(16, 0)
            };

            // Spans all three columns in the 1-unit bottom row. The 16 side margin insets it from
            // the row edges.
            grid.Children.Add(boxViewDivider, 0, 3, 3, 4);

            return grid;
        }

        /// <summary>
        /// Uses the ImageExtension markup extension from code, for images such as the WhiteCheck
        /// icon and the NoImageFound placeholder. It is called outside XAML, so no service provider
        /// is passed, and the returned value is cast to ImageSource.
        /// </summary>
        private static ImageSource GetImage(string imageName)
        {
            IMarkupExtension imageExtension = new ImageExtension { ImageName = imageName };
            return (ImageSource)imageExtension.ProvideValue(null);
        }

        #endregion
    }
}
