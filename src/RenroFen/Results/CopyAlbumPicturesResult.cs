/*
 * Result holding a picture number together with an album name.
 */
namespace RenroFen.Results
{
	public class CopyAlbumPicturesResult
	{
		public int PictureNumber { get; set; }

		public string AlbumName { get; set; }
	}
}
