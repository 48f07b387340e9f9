/*
 * Builds in code the item template for placeholder modules on the product-move page: a grey box
 * with the placeholder's order number overlaid on it. The container's width is bound through a
 * converter that combines the selected rail product group's module count with the item's selection
 * state. Colours and the converter come from the page's resources, or from the application's when
 * the page lacks the key.
 */
using RenroFen.Models;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public partial class MoveProductPage : BasePage<MoveProductViewModel>
    {
        /// <summary>
        /// Each read creates a new template, and the template calls the factory once for every item
        /// it renders.
        /// </summary>
        internal DataTemplate PlaceholderModuleTemplate => new DataTemplate(CreatePlaceholderModuleView);

        private View CreatePlaceholderModuleView()
        {
            // The module count is read through header's BindingContext rather than the item's,
            // while IsSelected comes from the item itself.
            var widthBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)FindStaticResource("PlacehodelModuleWidthConverter"),
                Bindings =
                {
                    new Binding("BindingContext.SelectedRailProductGroupModel.NumberModule", source: header),
                    new Binding("IsSelected")
                }
            };

            var box = new BoxView
            {
                HeightRequest = 90d,
                WidthRequest = 45d,
                BackgroundColor = (Color)FindStaticResource("LightGreyColor"),
                HorizontalOptions = LayoutOptions.Center
            };

            var orderLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 16,
                TextColor = (Color)FindStaticResource("SmokeGreyColor")
            };
            orderLabel.SetBinding(Label.TextProperty, nameof(PlaceholderModule.Order));

            var grid = new Grid();
            // Both children sit in the grid's single cell, so the label is drawn centred over the
            // box.
            grid.Children.Add(box);
            grid.Children.Add(orderLabel);

            var container = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Width goes on the container, so the 45-wide box stays centred inside whatever width
            // the converter returns.
            container.SetBinding(VisualElement.WidthRequestProperty, widthBinding);
            container.Children.Add(grid);

            return container;
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application resources holding the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
