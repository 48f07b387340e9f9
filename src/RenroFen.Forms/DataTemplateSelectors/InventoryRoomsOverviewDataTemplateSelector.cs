/*
 * Picks a template by the first type pattern the item matches, so the order of the arms decides
 * which template a derived view model receives, and details items are further split on
 * IsDeletable. An item matching no arm, null included, falls back to the section template.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    /// <summary>
    /// Maps each item of the inventory rooms overview tabs to its layout.
    /// </summary>
    public class InventoryRoomsOverviewDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GenericSectionDataTemplate { get; set; }
        public DataTemplate GenericQuantityDataTemplate { get; set; }
        public DataTemplate GenericDetailsWithQuantityDataTemplate { get; set; }
        public DataTemplate InventoryDetailsDataTemplate { get; set; }
        public DataTemplate InventoryAddItemDataTemplate { get; set; }
        public DataTemplate InventorySwipeToDeleteDataTemplate { get; set; }
        public DataTemplate InventoryPlateRockerImagesDetailsDataTemplate { get; set; }

        /// <summary>
        /// Example: a deletable details item gets the swipe-to-delete template and a non-deletable
        /// one the plain details template, while a details-with-quantity item stops earlier at its
        /// own arm whatever its IsDeletable.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Derived types stay above their base: details with quantity are details too.
            return item switch
            {
                GenericSectionItemViewModel _ => GenericSectionDataTemplate,
                GenericQuantityItemViewModel _ => GenericQuantityDataTemplate,
                GenericDetailsWithQuantityItemViewModel _ => GenericDetailsWithQuantityDataTemplate,
                GenericDetailsItemViewModel details => details.IsDeletable ? InventorySwipeToDeleteDataTemplate : InventoryDetailsDataTemplate,
                GenericAddItemViewModel _ => InventoryAddItemDataTemplate,
                GenericImageDetailsItemViewModel _ => InventoryPlateRockerImagesDetailsDataTemplate,
                _ => GenericSectionDataTemplate,
            };
        }
    }
}
