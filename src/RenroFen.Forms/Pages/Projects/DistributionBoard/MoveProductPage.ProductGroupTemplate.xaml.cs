/*
 * Builds, in code, the item templates for the product-moving page: one cell per product group,
 * which draws the group's SVG, and a blank 30-unit spacer. Each product cell is a white 286-high
 * stack holding a grid whose look follows the item's IsSelected value through data triggers. The
 * drawing's width comes from NumberModule through a converter that FindResource looks up, first in
 * the page's resources and then in the application's.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.Triggers;
using RenroFen.Models;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public partial class MoveProductPage : BasePage<MoveProductViewModel>
    {
        private DataTemplate CreateProductGroupTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    HeightRequest = 286,
                    Margin = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Color.White
                };

                var grid = new Grid
                {
                    Margin = new Thickness(0)
                };

                // Three triggers cover the selected, unselected and unset states, and each one
                // tells SelectedProductTrigger whether the cell is selected.
                var selectedTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                selectedTrigger.EnterActions.Add(new SelectedProductTrigger { IsSelected = true });
                grid.Triggers.Add(selectedTrigger);

                var unselectedTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "False"
                };
                unselectedTrigger.EnterActions.Add(new SelectedProductTrigger { IsSelected = false });
                // Trigger setters apply only while IsSelected matches, so leaving this state
                // restores the normal background and full opacity.
                unselectedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
                unselectedTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.6 });
                grid.Triggers.Add(unselectedTrigger);

                var noSelectionTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("IsSelected"),
                    Value = null
                };
                // Unset selection clears the selected look but has no setters, so the cell keeps
                // full opacity rather than the 0.6 dimming.
                noSelectionTrigger.EnterActions.Add(new SelectedProductTrigger { IsSelected = false });
                grid.Triggers.Add(noSelectionTrigger);

                var svgImage = new SvgImageView
                {
                    HeightRequest = 286,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 20, 0, 0)
                };
                svgImage.SetBinding(SvgImageView.SvgContentProperty, nameof(RailProductGroupModel.SvgContent));
                svgImage.SetBinding(VisualElement.WidthRequestProperty,
                    new Binding(nameof(RailProductGroupModel.NumberModule),
                        converter: (IValueConverter)FindResource("NumberModuleToSvgSizeConverter")));
                // The item's binding context is the product model, so the command is read from the
                // binding context of the page element named "header".
                svgImage.SetBinding(TapHelper.CommandProperty,
                    new Binding("BindingContext.ProductSelectedCommand", source: this.FindByName<object>("header")));
                // "." passes the whole bound product model as the command parameter.
                svgImage.SetBinding(TapHelper.CommandParameterProperty, ".");

                grid.Children.Add(svgImage);
                container.Children.Add(grid);
                return container;
            });
        }

        private DataTemplate CreateSpacerTemplate()
        {
            return new DataTemplate(() => new StackLayout
            {
                WidthRequest = 30
            });
        }

        private object FindResource(string key)
        {
            // Page resources are checked first, so a page entry overrides an application entry
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current?.Resources[key];
        }
    }
}
