/*
 * Check item that adds the id of a wiring accessories item.
 */
namespace RenroFen.ViewModels.Items
{
    public class HomeApplianceItemViewModel : GenericCheckItemViewModel
    {
        public int IdWiringAccessoriesItem { get; set; }

        public HomeApplianceItemViewModel() { }
    }
}
