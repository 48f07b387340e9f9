/*
 * Identifies a lighting area by its wiring accessories item, location, area and command ids. It
 * also holds point and spot counts, and the control point count may be null.
 */
namespace RenroFen.Parameters
{
    public class LightingAreaDetailsParameter
    {
        public int IdWiringAccsessoriesItem { get; set; }

        public int IdLocation { get; set; }

        public int IdLightingArea { get; set; }

        public int IdWiringAccessoriesCommand { get; set; }

        public int? ControlPointCount { get; set; }

        public int LightingPointCount { get; set; }

        public int LightingSpotCount { get; set; }
    }
}
