/*
 * One exported material line, a product reference and quantity, placed by room location id and
 * room index.
 */
namespace DataLayer.Portable.Infrastructure
{
	public class HagercadExportWiringAccessoriesMaterial
	{
		public int RoomLocationId { get; set; }

		public int RoomIndex { get; set; }

		public int Quantity { get; set; }

		public string Reference { get; set; }
	}
}
