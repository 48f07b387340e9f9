/*
 * Result holding one flag for whether the catalog was downloaded.
 */
namespace RenroFen.Results
{
	public class CatalogUpdateDownloadResult
	{
		public bool IsCatalogDownloaded { get; set; }
	}
}
