/*
 * Picture item that adds the unique id of the room the picture belongs to.
 */
namespace RenroFen.ViewModels.Items
{
    public class InventoryPictureItemViewModel : GenericPictureItemViewModel
    {
        public int UniqueRoomId { get; set; }

        public InventoryPictureItemViewModel() { }
    }
}
