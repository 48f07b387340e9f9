using DataLayer.Portable.Catalog;

using Message.Portable.Resources;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the WiringAccessoriesProductType extension.
	/// </summary>
	public static class WiringAccessoriesProductTypeExtensions
	{
		/// <summary>
		/// To the text.
		/// </summary>
		/// <returns>The text.</returns>
		/// <param name="wiringAccessoriesProductType">Wiring accessories product type.</param>
		public static string ToText(this WiringAccessoriesProductType wiringAccessoriesProductType)
		{
			// Associable and complete types have labels; any other value gives an empty string.
			switch (wiringAccessoriesProductType)
			{
				case WiringAccessoriesProductType.Associable:
					return AppResources.WiringAccessoriesProductTypeAssociable;
				case WiringAccessoriesProductType.Complete:
					return AppResources.WiringAccessoriesProductTypeComplete;
				default:
					return string.Empty;
			}
		}
	}
}
