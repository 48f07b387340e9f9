/*
 * Maps each generic list item view model to its template through a type-pattern switch. The switch
 * tries its arms top to bottom, and unmatched items fall back to the section template. Each
 * template property is only read here, so any left unset gives a null template for its type.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class GenericDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GenericSectionDataTemplate { get; set; }
        public DataTemplate GenericQuantityDataTemplate { get; set; }
        public DataTemplate GenericRadioDataTemplate { get; set; }
        public DataTemplate GenericRadioWithQuantityDataTemplate { get; set; }
        public DataTemplate GenericKeyValueCommandDataTemplate { get; set; }
        public DataTemplate GenericCheckboxDataTemplate { get; set; }
        public DataTemplate GenericSearchResultItemViewControlTemplate { get; set; }
        public DataTemplate GenericTextItemDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Arms are tried in order, so a derived type must sit above its base. The
            // radio-with-quantity arm is placed ahead of the quantity and radio arms for that
            // reason.
            return item switch
            {
                GenericSectionItemViewModel _ => GenericSectionDataTemplate,
                GenericRadioWithQuantityItemViewModel _ => GenericRadioWithQuantityDataTemplate,
                GenericQuantityItemViewModel _ => GenericQuantityDataTemplate,
                GenericRadioItemViewModel _ => GenericRadioDataTemplate,
                GenericCheckItemViewModel _ => GenericCheckboxDataTemplate,
                GenericKeyValueCommandItemViewModel _ => GenericKeyValueCommandDataTemplate,
                GenericTextItemViewModel _ => GenericTextItemDataTemplate,
                GenericSearchResultItemViewModel _ => GenericSearchResultItemViewControlTemplate,
                _ => GenericSectionDataTemplate,
            };
        }
    }
}
