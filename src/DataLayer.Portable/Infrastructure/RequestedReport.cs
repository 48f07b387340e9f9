/*
 * One report to generate: its file type plus one option slot per document kind, each typed by a
 * DocumentOption subclass.
 */
using DataLayer.Portable.Installation;
using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Infrastructure
{
	public class RequestedReport
	{
		public ReportFileType ReportFileType { get; set; }

		public WiringDiagramDocumentOption WiringDiagramDocumentOption { get; set; }

		public LabelingDocumentOption LabelingDocumentOption { get; set; }

		public LayoutDocumentOption LayoutDocumentOption { get; set; }

		public MaterialDocumentOption MaterialDocumentOption { get; set; }

		/// <summary>
		/// Same type as MaterialDocumentOption but a separate slot, so its material document types
		/// are chosen independently.
		/// </summary>
		public MaterialDocumentOption OtherProductsOption { get; set; }
		public InventoryDocumentOption InventoryDocumentOption { get; set; }

		public MarkingSheetDocumentOption MarkingSheetDocumentOption { get; set; }

		public ExportHagercadDocumentOption ExportHagercadDocumentOption { get; set; }
	}
}
