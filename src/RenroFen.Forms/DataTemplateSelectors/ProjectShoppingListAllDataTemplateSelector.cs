/*
 * Chooses the shopping list row template: items with children and empty-state items get their own
 * templates, and every other item, null included, falls through to the main item template.
 */
#region

using RenroFen.ViewModels.Items.ProjectShoppingList;
using Xamarin.Forms;

#endregion

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class ProjectShoppingListAllDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ShoppingListMainItemTemplate
        {
            get; set;
        }
        public DataTemplate ShoppingListEmptyItemTemplate
        {
            get; set;
        }

        public DataTemplate ShoppingListItemWithChildrenTemplate
        {
            get; set;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The children check comes first, so a view model of both kinds is shown with the
            // children template.
            if (item is ProjectShoppingListItemWithChildrenViewModel)
            {
                return ShoppingListItemWithChildrenTemplate;
            }

            if(item is ProjectShoppingListEmptyItemViewModel)
            {
                return ShoppingListEmptyItemTemplate;
            }

            return ShoppingListMainItemTemplate;
        }
    }
}
