/*
 * Options for labeling documents. They cover separate template types for standard, Vision and
 * meter-board labels, plus paper and cut marks, strips, label holder, QR code and logo.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class LabelingDocumentOption : DocumentOption
	{
		public LabelingTemplateType LabelingTemplateType { get; set; }

		public LabelingTemplateType VisionLabelingTemplateType { get; set; }

		public LabelingTemplateType MeterBoardLabelingTemplateType { get; set; }

		public bool AreEnclosureStripsRequired { get; set; }

		public LabelingPaperType LabelingPaperType { get; set; }

		public LabelingCutMarkType LabelingCutMarkType { get; set; }

		public bool AreModularStripsRequired { get; set; }

		/// <summary>
		/// Label holder and QR code default to true and every other flag to false, so a fresh
		/// instance asks for both.
		/// </summary>
		public bool IsLabelHolderRequired { get; set; } = true;

		public LabelHolderType LabelHolderType { get; set; }

		public bool IsQRCodeRequired { get; set; } = true; // Default value is yes.

		/// <summary>
		/// QRCodeContent and QRCodeLabel stay null until set.
		/// </summary>
		public string QRCodeContent { get; set; }

		public string QRCodeLabel { get; set; }

		public bool IsLogoPrinted { get; set; }

		public bool IsEmptyRailStripsPrinted { get; set; }

		public LabelingLogoType LabelingLogoType { get; set; }
	}
}
