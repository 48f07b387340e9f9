/*
 * Read access to appliance groups: it lists the appliances of a group and filters a given
 * appliance sequence by appliance mode.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
	public interface IApplianceGroupRepository : IReadOnlyRepository<IApplianceGroup>, IRepository
	{
		IEnumerable<IAppliance> GetAppliances(int idGroupAppliance);

		IEnumerable<IAppliance> GetAppliancesBasedOnApplianceMode(IEnumerable<IAppliance> appliances, ApplianceMode applianceMode);
	}
}
