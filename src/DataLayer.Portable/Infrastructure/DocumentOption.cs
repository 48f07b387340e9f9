/*
 * Base for per-document options, recording which document type they configure.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class DocumentOption
	{
		public DocumentType DocumentType { get; set; }
	}
}
