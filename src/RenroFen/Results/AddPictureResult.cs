/*
 * Result object holding a single image path string, nothing else.
 */
namespace RenroFen.Results
{
	public class AddPictureResult
	{
		public string ImagePath { get; set; }
	}
}
