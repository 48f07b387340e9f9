/*
 * Draws obsolete shopping list products with a separate template and every other item, null
 * included, with the regular product template.
 */
#region

using RenroFen.ViewModels.Items;
using Xamarin.Forms;

#endregion

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class ShoppingListProductDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ShoppingListProductDataTemplate
        {
            get; set;
        }
        public DataTemplate ShoppingListObsoleteProductDataTemplate
        {
            get; set;
        }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The choice is made by type alone, so subclasses of this view model also get the
            // obsolete template.
            if (item is ShoppingListObsoleteProductItemViewModel)
            {
                return ShoppingListObsoleteProductDataTemplate;
            }

            return ShoppingListProductDataTemplate;
        }
    }
}
