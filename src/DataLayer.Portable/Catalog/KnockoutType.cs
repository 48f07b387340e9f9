/*
 * Knockout shapes; Undefined is 0, the value an unassigned field of this type holds.
 */
namespace DataLayer.Portable.Catalog
{
    public enum KnockoutType
    {
        Undefined = 0,
        Absent = 1,
        Round = 2,
        Square = 3
    }
}
