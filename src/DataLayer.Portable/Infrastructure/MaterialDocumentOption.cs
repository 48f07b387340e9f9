/*
 * Material document options listing which material document types to include.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class MaterialDocumentOption : DocumentOption
	{
		public IEnumerable<MaterialDocumentType> MaterialDocumentTypes { get; set; }
	}
}
