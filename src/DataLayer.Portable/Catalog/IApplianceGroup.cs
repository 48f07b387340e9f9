/*
 * Contract for a named, labelled group of appliances with a sort order.
 */
namespace DataLayer.Portable.Catalog
{
	public interface IApplianceGroup : IBaseDataObject
	{
		int Order { get; set; }

		string Name { get; set; }

		string Label { get; set; }
	}
}
