using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    /// <summary>
    /// Mechanism functions are loaded sorted by Label instead of the base class's default ordering.
    /// </summary>
    public class MechanismFunctionRepository : SyncReadOnlyRepository<MechanismFunction, IMechanismFunction>, IMechanismFunctionRepository
    {
        // Override needed because we wan't to order by label in Repository.
        protected override AsyncTableQuery<MechanismFunction> GetOrderedQuery(
            AsyncTableQuery<MechanismFunction> query)
        {
            return query.OrderBy(mechanismFunction => mechanismFunction.Label);
        }

    }
}
