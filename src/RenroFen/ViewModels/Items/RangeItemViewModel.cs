/*
 * Check-image list item that also carries a wiring accessories range id.
 */
namespace RenroFen.ViewModels.Items
{
    public class RangeItemViewModel : GenericCheckImageDetailItemViewModel
    {
        public int IdWiringAccessoriesRange { get; set; }
    }
}
