/*
 * Adds nothing to DocumentOption; its type alone marks the Hagercad export option slot.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class ExportHagercadDocumentOption : DocumentOption
	{
	}
}
