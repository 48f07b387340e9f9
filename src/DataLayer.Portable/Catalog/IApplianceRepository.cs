/*
 * Read access to catalog appliances. Lookups go by one id, by several ids or by the first of a
 * type. It also offers an asynchronous mode-filtered list and the first Rccb appliance.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
	public interface IApplianceRepository : IReadOnlyRepository<IAppliance>, IRepository
	{
		Task<IAppliance> GetFirstRccbAppliance();

        Task<IEnumerable<IAppliance>> GetAllAsync(ApplianceMode applianceMode);

        IAppliance FindById(int id);

		IAppliance FindFirstByType(ApplianceType type);

		IEnumerable<IAppliance> FindByIds(IEnumerable<int> ids);
	}
}
