/*
 * Holds a configurator solution as plain settable values: the chosen enclosure id, the power
 * supply phase type, whether there is a main switch, and one integer count for each kind of
 * device. The extra device counts are separate fields from the base counts, and nothing here links
 * them or checks their ranges.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.Models.VisionCofigurator
{
    public class SolutionModel
    {
        public int EnclosureId { get; set; }
        public PowerNetworkType PowerSupplyPhases { get; set; }
        public bool HasMainSwitch { get; set; }
        public int NumberOfMCB { get; set; }
        public int NumberOfRCBO { get; set; }
        public int NumberOfMCP { get; set; }
        public int NumberOfExtraRCBOs1PN { get; set; }
        public int NumberOfExtraRCBOs3PN { get; set; }
        public int NumberOfExtraMCBs1PNCurveBUnderRCCB { get; set; }
        public int NumberOfExtraMCBs1PNCurveCUnderRCCB { get; set; }
        public int NumberOfExtraMCBs1PNDirect { get; set; }
        public int NumberOfExtraMCBs1PDirect { get; set; }
        public int NumberOfExtraMCBs2x1PN16A { get; set; }
        public int NumberOfExtraMCBs2x1PN20A { get; set; }
        public int NumberOfBellTransformers { get; set; }
        public int NumberOfModularSokets2PT { get; set; }
    }
}
