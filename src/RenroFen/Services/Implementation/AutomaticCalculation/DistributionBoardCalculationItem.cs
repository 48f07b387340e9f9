/*
 * Holds one calculation entry: a wiring accessory, its room, a caliber and an appliance label.
 * Every property is freely settable, with no validation.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.Services.Implementation.AutomaticCalculation
{
    public class DistributionBoardCalculationItem
    {
        public IWiringAccessoriesItem WiringAccessoriesItem { get; set; }
        public IRoom Room { get; set; }
        public double Caliber { get; set; }
        public string ApplianceLabel { get; set; }
    }
}
