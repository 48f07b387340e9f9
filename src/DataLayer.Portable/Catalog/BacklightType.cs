namespace DataLayer.Portable.Catalog
{
	public enum BacklightType
	{
		Undefined = 0,
		Accessory = 1,
		DedicatedPlate = 2,

		// Names under which the app refers to this type, beside those above.
		Embedded = DedicatedPlate
	}
}
