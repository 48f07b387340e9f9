/*
 * Enclosure aspects: modules, row count, door, lock, control panel, busbar requirement.
 */
namespace RenroFen.ViewModels.Items
{
    public enum EnclosureOption
    {
        Enclosure,
        Modules,
        NumberRow,
        Door,
        Lock,
        ControlPanel,
        IsBusBarRequired
    }
}
