/*
 * Picks one of two templates for each catalog category row. A category view model whose expandable
 * content list holds at least one entry gets the expandable template, and every other item,
 * non-category objects included, gets the generic one.
 */
using RenroFen.ViewModels.Items;
using System.Linq;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    class CatalogCategoryDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ExpandableCategoryDataTemplate { get; set; }

        public DataTemplate GenericCategoryDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is CategoryItemViewModel itemTyped)
            {
                // The null test must come before Any(), which throws on a null source; with it in
                // place, a null list and an empty list both fall through to the generic template.
                if (itemTyped.ExpandableCategoryContentList != null && itemTyped.ExpandableCategoryContentList.Any())
                {
                    return ExpandableCategoryDataTemplate;
                }
                else
                {
                    return GenericCategoryDataTemplate;
                }
            }
            else
            {
                return GenericCategoryDataTemplate;
            }
        }
    }
}
