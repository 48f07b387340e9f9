using System;

namespace DataLayer.Portable.Catalog
{
	/// <summary>
	/// Flags enum. All combines Left and Right, and Undefined is the empty set.
	/// </summary>
	[Flags]
	public enum BusbarVerticalMountingType
	{
		Undefined = 0,
		Left = 1,
		Right = 2,
		All = Left | Right,

		// Names under which the app refers to this type, beside those above.
		LeftLeftRight = 4,
		LeftRightLeft = 8,
		LeftRightRight = 16
	}
}
