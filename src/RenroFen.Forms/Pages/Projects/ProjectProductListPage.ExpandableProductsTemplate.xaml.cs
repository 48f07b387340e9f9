/*
 * Builds the body shown when a collapsible product group is expanded: a vertical stack with no
 * spacing, bound to that group's ExpandableProductsContentList, whose rows use a product item
 * template looked up by key.
 */
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.ProductList;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel>
    {
        private DataTemplate CreateExpandableProductsContentTemplate()
        {
            // The factory runs each time the template is instantiated, so every group gets its own
            // stack.
            return new DataTemplate(() =>
            {
                var productsLayout = new StackLayout
                {
                    Spacing = 0d
                };
                productsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(CollapsibleGroupItemViewModel.ExpandableProductsContentList));
                // The lookup runs inside the factory, so it happens once per created stack.
                BindableLayout.SetItemTemplate(productsLayout, FindProductItemTemplate());
                productsLayout.Orientation = StackOrientation.Vertical;
                return productsLayout;
            });
        }

        private DataTemplate FindProductItemTemplate()
        {
            const string key = "ProductItemTemplate";
            // Page resources win over application resources; a non-DataTemplate value under the
            // key yields null instead of falling through.
            if (Resources != null && Resources.TryGetValue(key, out var pageTemplate))
            {
                return pageTemplate as DataTemplate;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appTemplate))
            {
                return appTemplate as DataTemplate;
            }
            // Reached when neither resource dictionary holds the key.
            return null;
        }
    }
}
