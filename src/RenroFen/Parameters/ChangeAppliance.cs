/*
 * Holds an appliance id and its text for an appliance change.
 */
namespace RenroFen.Parameters
{
    public class ChangeAppliance
    {
        public int ApplianceId { get; set; }

        public string ApplianceText { get; set; }
    }
}
