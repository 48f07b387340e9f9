namespace DataLayer.Portable.Catalog
{
	public enum CompositeProductType
	{
		Undefined = 0,
		Commercial = 1,
		Fictive = 2
	}
}
