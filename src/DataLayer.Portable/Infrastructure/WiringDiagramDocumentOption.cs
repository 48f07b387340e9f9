/*
 * Wiring diagram options, choosing which diagram type to produce.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class WiringDiagramDocumentOption : DocumentOption
	{
		public WiringDiagramType WiringDiagramType
		{
			get;
			set;
		}
	}
}
