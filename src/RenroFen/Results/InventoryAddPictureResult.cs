/*
 * Result object holding a single image path string for inventory.
 */
namespace RenroFen.Results
{
	public class InventoryAddPictureResult
	{
		public string ImagePath { get; set; }
	}
}
