/*
 * Read access to group–appliance links, including a lookup from an appliance id to the id of its
 * group.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
	public interface IApplianceGroupApplianceRepository : IReadOnlyRepository<IApplianceGroupAppliance>, IRepository
	{
		IEnumerable<IApplianceGroupAppliance> GetAll();

		int GetApplianceGroupIdByApplianceId(int applianceId);
	}
}
