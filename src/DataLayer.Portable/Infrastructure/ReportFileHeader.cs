/*
 * Metadata of a generated report file: name, length, content type, MD5 digest, last modification
 * date and validity end date.
 */
using System;

namespace DataLayer.Portable.Infrastructure
{
	public class ReportFileHeader
	{
		public string FileName { get; set; }

		public long FileLength { get; set; }

		public string ContentType { get; set; }

		public string ContentMD5 { get; set; }

		public DateTime LastModificationDate { get; set; }

		public DateTime ValidUntilDate { get; set; }
	}
}
