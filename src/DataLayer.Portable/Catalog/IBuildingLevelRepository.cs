/*
 * Read access to building levels, with a lookup by integer id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
	public interface IBuildingLevelRepository : IReadOnlyRepository<IBuildingLevel>, IRepository
	{
		IBuildingLevel FindById(int id);
	}
}
