namespace DataLayer.Portable.Catalog
{
	public enum DoorType
	{
		Undefined = 0,
		None = 1,
		Full = 2,
		Transparent = 3,

		// Names under which the app refers to this type, beside those above.
		FullDoor = Full,
		NoDoor = None,
		TransparentDoor = Transparent
	}
}
