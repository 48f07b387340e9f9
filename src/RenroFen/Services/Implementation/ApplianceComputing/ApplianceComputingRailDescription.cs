/*
 * Key for one planned rail: its order, its kind and the caliber used to choose its RCCB.
 */
namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public class ApplianceComputingRailDescription
    {
        public int Order { get; set; }

        public ApplianceComputingRailType RailType { get; set; }

        public decimal RealCaliberNeeded { get; set; }
    }
}
