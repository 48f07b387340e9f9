/*
 * Marking sheet options selecting which sheet type to produce.
 */
using DataLayer.Portable.Installation;
using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Infrastructure
{
	public class MarkingSheetDocumentOption : DocumentOption
	{
		public MarkingSheetType MarkingSheetType { get; set; }
	}
}
