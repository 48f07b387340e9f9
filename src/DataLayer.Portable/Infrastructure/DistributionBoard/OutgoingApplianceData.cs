/*
 * Pairs an appliance id with a text for that appliance.
 */
namespace DataLayer.Portable.Infrastructure.DistributionBoard
{
    public class OutgoingApplianceData
    {
        public int IdAppliance { get; set; }

        public string ApplianceText { get; set; }
    }
}
