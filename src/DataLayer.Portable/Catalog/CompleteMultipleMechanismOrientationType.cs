/*
 * Orientation of a complete multiple mechanism; Undefined (0) is the default value.
 */
namespace DataLayer.Portable.Catalog
{
	public enum CompleteMultipleMechanismOrientationType
	{
		Undefined = 0,
		Horizontal = 1,
		Vertical = 2
	}
}
