/*
 * Busbar orientation; Undefined (0) is the value of an unset field.
 */
namespace DataLayer.Portable.Catalog
{
	public enum BusbarOrientationType
	{
		Undefined = 0,
		Horizontal = 1,
		Vertical = 2
	}
}
