using DataLayer.Portable.Catalog;

namespace RenroFen.Extensions
{
	public static class ProductExtensions
	{
		/// <summary>
		/// A missing product and one with Id 0 both count as no product.
		/// </summary>
		public static bool IsNull(this IProduct product)
		{
			return product == null || product.Id == 0;
		}
	}
}
