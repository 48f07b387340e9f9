/*
 * Picks the row template for each item in the project product list from the item's view-model
 * type, using templates assigned through the settable properties, typically from XAML. Empty-state
 * rows, the manual-add button, group headers and label rows each get their own template, and
 * everything else is drawn as a product.
 */
#region

using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.ProductList;
using Xamarin.Forms;

#endregion

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class ProjectProductListAllDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Fallback template, returned for any item not matched in OnSelectTemplate, including
        /// null.
        /// </summary>
        public DataTemplate ProductItemTemplate
        {
            get; set;
        }
        public DataTemplate ProjectProductListEmptyInventoryItemTemplate
        {
            get; set;
        }
        public DataTemplate ProjectProductListEmptyDistributionBoardItemTemplate
        {
            get; set;
        }

        public DataTemplate ProjectProductListEmptyManuallyAddedItemTemplate
        {
            get; set;
        }

        public DataTemplate ProjectProductListManuallyAddedButtonItemTemplate
        {
            get; set;
        }

        public DataTemplate GenericLabelItemTemplate
        {
            get; set;
        }

        public DataTemplate CollapsibleGroupItemTemplate
        {
            get; set;
        }

        /// <summary>
        /// Type tests run top to bottom and the first match wins, so a view model that also derives
        /// from a type listed earlier gets that earlier template; reordering the checks changes
        /// which template such a subclass receives.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ProjectProductListEmptyInventoryItemViewModel)
            {
                return ProjectProductListEmptyInventoryItemTemplate;
            }

            if (item is ProjectProductListEmptyDistributionBoardItemViewModel)
            {
                return ProjectProductListEmptyDistributionBoardItemTemplate;
            }

            if(item is ProjectProductListEmptyManuallyAddedItemViewModel)
            {
                return ProjectProductListEmptyManuallyAddedItemTemplate;
            }

            if(item is ProjectProductListManuallyAddedButtonItemViewModel)
            {
                return ProjectProductListManuallyAddedButtonItemTemplate;
            }

            if(item is CollapsibleGroupItemViewModel)
            {
                return CollapsibleGroupItemTemplate;
            }

            if (item is GenericLabelItemViewModel)
            {
                return GenericLabelItemTemplate;
            }

            return ProductItemTemplate;
        }
    }
}
