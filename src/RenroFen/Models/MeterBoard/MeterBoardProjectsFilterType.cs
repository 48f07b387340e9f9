/*
 * Filters for meter-board project lists, including energy management system presence.
 */
namespace RenroFen.Models.MeterBoard
{
    public enum MeterBoardProjectsFilterType
    {
        Undefined,
        None,
        HasEnergyManagementSystem
    }
}
