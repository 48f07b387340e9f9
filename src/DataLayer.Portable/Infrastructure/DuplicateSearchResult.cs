/*
 * One hit from a duplicate search: item id, text, image and market status.
 */
namespace DataLayer.Portable.Infrastructure
{
	public class DuplicateSearchResult
	{
		public int ItemId { get; set; }

		public string Text { get; set; }

		public string Image { get; set; }

		public string MarketStatus { get; set; }
	}
}
