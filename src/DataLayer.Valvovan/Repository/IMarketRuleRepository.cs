/*
 * Declares read access to MarketRule settings, plus a getter for a single rule.
 */
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface IMarketRuleRepository : IReadOnlyRepository<MarketRule>, IRepository
    {
        MarketRule GetMarketRule();
    }
}
