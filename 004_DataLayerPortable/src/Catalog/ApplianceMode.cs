namespace DataLayer.Portable.Catalog
{
	public enum ApplianceMode
	{
		Undefined = 0,
		Distribution = 1,
		CommunicationBox = 2
	}
}
