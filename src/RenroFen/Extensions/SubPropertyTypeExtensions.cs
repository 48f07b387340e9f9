/*
 * Turns each document sub-option into its localized title, read from the AppResources strings,
 * through a single switch that returns directly from each case. A value with no case falls to the
 * default and yields an empty string, not null and not an exception.
 */
using Message.Portable.Resources;

using RenroFen.ViewModels.Items;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the SubPropertyType extension.
	/// </summary>
	public static class SubPropertyTypeExtensions
	{
		/// <summary>
		/// To the title string.
		/// </summary>
		/// <returns>The title string.</returns>
		/// <param name="subPropertyType">Sub property type.</param>
		public static string ToTitleString(this SubPropertyType subPropertyType)
		{
			// Each case returns at once, so no break statements are needed and the order of the
			// cases does not matter.
			switch (subPropertyType)
			{
				case SubPropertyType.HorizontalLines:
					return AppResources.ProjectPropertiesDocumentHorizontalLines;
				case SubPropertyType.WithPlastron2D:
					return AppResources.ProjectPropertiesDocument2DWithPlastron;
				case SubPropertyType.WithoutPlastron2D:
					return AppResources.ProjectPropertiesDocument2DWithoutPlastron;
				case SubPropertyType.WithPlastron3D:
					return AppResources.ProjectPropertiesDocument3DWithPlastron;
				case SubPropertyType.WithoutPlastron3D:
					return AppResources.ProjectPropertiesDocument3DWithoutPlastron;
				// WithReference uses the key scoped to the overview PDF document, not a general
				// document key.
				case SubPropertyType.WithReference:
					return AppResources.ProjectPropertiesDocumentOverviewPdfWithReference;
				// OtherProducts and AreNotesRequired use keys without the Document prefix, unlike
				// most cases here, so search for them by those exact names.
				case SubPropertyType.OtherProducts:
					return AppResources.ProjectPropertiesManuallyAdded;
				case SubPropertyType.AreNotesRequired:
					return AppResources.ProjectPropertiesIsNoteRequired;
				case SubPropertyType.PrintLogo:
					return AppResources.ProjectPropertiesDocumentPrintLogo;
				case SubPropertyType.PrintEmptyRailStrips:
					return AppResources.ProjectPropertiesDocumentPrintEmptyRailStrips;
				case SubPropertyType.AreModularStripsRequired:
					return AppResources.ProjectPropertiesDocumentModularStrips;
				case SubPropertyType.AreEnclosureStripsRequired:
					return AppResources.ProjectPropertiesDocumentEnclosureStrips;
				case SubPropertyType.PrecutPaper:
					return AppResources.ProjectPropertiesDocumentPrecutPaper;
				case SubPropertyType.WiringAccessories:
					return AppResources.ProjectPropertiesDocumentWiringAccessories;
				case SubPropertyType.Boards:
					return AppResources.ProjectPropertiesDocumentBoards;
				case SubPropertyType.PrintByRoomOrByBoard:
					return AppResources.ProjectPropertiesDocumentPrintByRoomOrByBoard;
				case SubPropertyType.PrintWithPrices:
					return AppResources.ProjectPropertiesDocumentPrintWithPrices;
				// An unmapped value gives an empty string, so a SubPropertyType with no case here
				// shows a blank title.
				default:
					return string.Empty;
			}
		}
	}
}
