namespace DataLayer.Portable.Catalog
{
	public enum FasteningType
	{
		Undefined = 0,
		Screw = 1,
		Claw = 2,

		// Names under which the app refers to this type, beside those above.
		NoClaw = Screw
	}
}
