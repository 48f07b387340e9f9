/*
 * Inventory options; notes are requested unless a caller sets AreNotesRequired to false.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class InventoryDocumentOption : DocumentOption
	{
		public bool AreNotesRequired { get; set; } = true;
	}
}
