/*
 * Extends GenericAddItemViewModel with both an IdWiringAccessoriesItem integer and an
 * IWiringAccessoriesItem reference, each set independently.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.ViewModels.Items
{
    public class AddLightingAreaItemViewModel : GenericAddItemViewModel
    {
        public int IdWiringAccessoriesItem { get; set; }

        public IWiringAccessoriesItem WiringAccessoriesItem { get; set; }
    }
}
