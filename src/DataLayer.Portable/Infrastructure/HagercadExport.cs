/*
 * Export payload holding the wiring accessory materials to send.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Infrastructure
{
	public class HagercadExport
	{
		public IEnumerable<HagercadExportWiringAccessoriesMaterial> WiringAccessoriesMaterials { get; set; }
	}
}
