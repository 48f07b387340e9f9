/*
 * Extends GenericAddItemViewModel with an IWiringAccessoriesItem object reference.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.ViewModels.Items
{
    public class AddHeatingItemViewModel : GenericAddItemViewModel
    {
        public IWiringAccessoriesItem WiringAccessoriesItem { get; set; }
    }
}
