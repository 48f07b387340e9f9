/*
 * Builds the row template for the shopping list products page, where each item appears as a grid
 * of four columns and three rows. Its controls bind by property name to the row's binding context,
 * using names taken from ShoppingListItemViewModel. The IsSelected binding is shared, so ticking a
 * row also shows that row's total price.
 */
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ShoppingListProductsPage : BasePage<ShoppingListProductsViewModel>
    {
        private static DataTemplate CreateProductItemTemplate()
        {
            // The lambda builds a new set of controls for each cell the template creates, and only
            // the binding context differs between rows.
            return new DataTemplate(() =>
            {
                // Columns 0 and 1 size to the checkbox and the 60-unit image, column 2 takes the
                // remaining width for the text and the stepper, and column 3 holds the price.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                grid.SetBinding(VisualElement.IsEnabledProperty, nameof(ShoppingListItemViewModel.IsEnabled));

                var selectionCheckBox = new CheckBox();
                // TwoWay writes the user's tick back to IsSelected, which also controls whether
                // the price label is visible.
                selectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ShoppingListItemViewModel.IsSelected), BindingMode.TwoWay);
                grid.Children.Add(selectionCheckBox, 0, 0);
                // Spanning all three rows keeps the checkbox beside the reference, the description
                // and the stepper rows.
                Grid.SetRowSpan(selectionCheckBox, 3);

                var productImage = new Image { WidthRequest = 60, HeightRequest = 60 };
                productImage.SetBinding(Image.SourceProperty, nameof(ShoppingListItemViewModel.ImageUrl));
                grid.Children.Add(productImage, 1, 0);
                Grid.SetRowSpan(productImage, 3);

                var referenceLabel = new Label { FontAttributes = FontAttributes.Bold };
                referenceLabel.SetBinding(Label.TextProperty, nameof(ShoppingListItemViewModel.Reference));
                grid.Children.Add(referenceLabel, 2, 0);

                var descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, nameof(ShoppingListItemViewModel.Description));
                grid.Children.Add(descriptionLabel, 2, 1);

                var quantityStepper = new Stepper { Increment = 1 };
                quantityStepper.SetBinding(Stepper.MinimumProperty, nameof(ShoppingListItemViewModel.MinimumQuantity));
                quantityStepper.SetBinding(Stepper.MaximumProperty, nameof(ShoppingListItemViewModel.MaximumQuantity));
                // The bounds come from the item, and each step of 1 writes Quantity back through
                // the TwoWay binding.
                quantityStepper.SetBinding(Stepper.ValueProperty, nameof(ShoppingListItemViewModel.Quantity), BindingMode.TwoWay);
                grid.Children.Add(quantityStepper, 2, 2);

                var totalPriceLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
                // The price sits in the bottom-right cell next to the stepper and appears only
                // while the item is selected.
                totalPriceLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ShoppingListItemViewModel.IsSelected));
                totalPriceLabel.SetBinding(Label.TextProperty, nameof(ShoppingListItemViewModel.TotalPriceValue));
                grid.Children.Add(totalPriceLabel, 3, 2);

                return new ViewCell { View = grid };
            });
        }
    }
}
