/*
 * Describes one produced report file: its file type, the duration of generation, its file header
 * and the document types it contains.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class GeneratedReport
	{
		public ReportFileType ReportFileType { get; set; }

		public int Duration { get; set; }

		public ReportFileHeader ReportFileHeader { get; set; }

		public IEnumerable<DocumentType> DocumentTypes { get; set; }
	}
}
