/*
 * Extends GenericAddItemViewModel with a plain integer IdWiringAccessoriesItem.
 */
namespace RenroFen.ViewModels.Items
{
    public class AddAdditionalItemViewModel : GenericAddItemViewModel
    {
        public int IdWiringAccessoriesItem { get; set; }
    }
}
