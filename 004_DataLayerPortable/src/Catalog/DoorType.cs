namespace DataLayer.Portable.Catalog
{
	public enum DoorType
	{
		Undefined = 0,
		None = 1,
		Full = 2,
		Transparent = 3
	}
}
