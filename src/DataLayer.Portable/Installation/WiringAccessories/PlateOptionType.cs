/*
 * Lists which plates an option applies to: all plates or only visible ones.
 */
namespace DataLayer.Portable.Installation.WiringAccessories
{
    public enum PlateOptionType
    {
        Undefined,
        AllPlates,
        VisiblePlates
    }
}
