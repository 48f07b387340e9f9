namespace DataLayer.Portable.Catalog
{
	public enum BacklightType
	{
		Undefined = 0,
		Accessory = 1,
		DedicatedPlate = 2
	}
}
