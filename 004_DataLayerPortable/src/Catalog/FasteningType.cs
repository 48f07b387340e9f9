namespace DataLayer.Portable.Catalog
{
	public enum FasteningType
	{
		Undefined = 0,
		Screw = 1,
		Claw = 2
	}
}
