using Message.Portable.Resources;

using RenroFen.ViewModels.Items;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the PropertyType type extension.
	/// </summary>
	public static class PropertyTypeExtensions
	{
		/// <summary>
		/// Gets the property type in a title string form.
		/// </summary>
		/// <returns>The property type in a title string form..</returns>
		/// <param name="propertyType">Property type.</param>
		public static string ToTitleString(this PropertyType propertyType)
		{
			// Each document type maps to its localized label; a value with no case yields an empty
			// string, so a new type needs a case here to get a title.
			switch (propertyType)
			{
				case PropertyType.Labelling:
					return AppResources.ProjectPropertiesDocumentLabel;
				case PropertyType.WiringDiagram:
					return AppResources.ProjectPropertiesDocumentDiagram;
				case PropertyType.Layout:
					return AppResources.ProjectPropertiesDocumentLayout;
				case PropertyType.OverviewPdf:
					return AppResources.ProjectPropertiesDocumentOverviewPdf;
				// The product list title names the CSV form explicitly.
				case PropertyType.ProductList:
					return AppResources.ProjectPropertiesDocumentProductListInCsv;
				case PropertyType.Inventory:
					return AppResources.ProjectPropertiesDocumentInventory;
				case PropertyType.MarkingSheet:
					return AppResources.ProjectPropertiesDocumentMarkingSheet;
				case PropertyType.ExportHagercad:
					return AppResources.ProjectPropertiesExportHagercad;
				default:
					return string.Empty;
			}
		}
	}
}
