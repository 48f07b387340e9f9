/*
 * Carries only the unique id of the room that receives a picture.
 */
namespace RenroFen.Parameters
{
    public class InventoryAddPictureParameter
    {
        public int RoomUniqueId { get; set; }
    }
}
