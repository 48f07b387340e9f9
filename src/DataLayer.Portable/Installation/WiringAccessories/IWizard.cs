/*
 * Carries a comfort level id, which is null when none is set.
 */
namespace DataLayer.Portable.Installation.WiringAccessories
{
    public interface IWizard
    {
        int? IdComfortLevel { get; set; }
    }
}
