namespace DataLayer.Portable.Catalog
{
	public enum ApplianceMode
	{
		Undefined = 0,
		Distribution = 1,
		CommunicationBox = 2,

		// Names under which the app refers to this type, beside those above.
		BrarorenBoxOnly = CommunicationBox,
		Free = Distribution,
		Standard = Distribution
	}
}
