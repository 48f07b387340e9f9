/*
 * Carries a lighting area's id, location label, command id and label, and counts; only
 * ControlPointCount is nullable.
 */
namespace RenroFen.Results
{
	public class LightingAreaDetailsResult
	{
		public int IdLightingArea { get; set; }

		public string LocationLabel { get; set; }

		public int IdWiringAccessoriesCommand { get; set; }

		public string CommandLabel { get; set; }

		public bool HasControlPoint { get; set; }

		public int? ControlPointCount { get; set; }

		public int LightingPointCount { get; set; }

		public int LightingSpotCount { get; set; }
	}
}
