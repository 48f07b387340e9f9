using Message.Portable.Resources;

using RenroFen.Attributes;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the tab type extension.
	/// </summary>
	public static class TabTypeExtensions
	{
		/// <summary>
		/// To the text.
		/// </summary>
		/// <returns>The text.</returns>
		/// <param name="tabType">Tab type.</param>
		public static string ToText(this TabType tabType)
		{
			// Each tab maps to its localized title; unknown tabs get an empty string.
			switch (tabType)
			{
				case TabType.Home:
					return AppResources.TabTypeHome;
				case TabType.Catalog:
					return AppResources.TabTypeCatalog;
				case TabType.Projects:
					return AppResources.TabTypeProjects;
				case TabType.Showroom:
					return AppResources.TabTypeShowroom;
				case TabType.Help:
					return AppResources.TabTypeHelp;
				default:
					return string.Empty;
			}
		}
	}
}
