/*
 * Link placing one appliance in one group, holding both ids, the resolved objects and the
 * appliance's order in the group.
 */
namespace DataLayer.Portable.Catalog
{
	public interface IApplianceGroupAppliance : IBaseDataObject
	{
		int IdApplianceGroup { get; set; }

		IApplianceGroup ApplianceGroup { get; set; }

		int IdAppliance { get; set; }

		IAppliance Appliance { get; set; }

		int Order { get; set; }
	}
}
