namespace DataLayer.Portable.Catalog
{
	public enum BuildingLevelType
	{
		Undefined = 0,
		Basement = 1,
		Ground = 2,
		Floor = 3,
		Exterior = 11,

		// Names under which the app refers to this type, beside those above.
		Normal = Ground
	}
}
