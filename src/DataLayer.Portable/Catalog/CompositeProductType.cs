namespace DataLayer.Portable.Catalog
{
	public enum CompositeProductType
	{
		Undefined = 0,
		Commercial = 1,
		Fictive = 2,

		// Names under which the app refers to this type, beside those above.
		DistributionBoard = 3
	}
}
