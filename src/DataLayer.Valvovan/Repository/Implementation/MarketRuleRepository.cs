/*
 * Caches all MarketRule rows in memory when InitializeAsync runs, and every lookup reads that list
 * without touching the database. GetMarketRule returns the first row and FindByIdAsync scans by
 * Id; both yield null when nothing matches. Reset restores an empty list, so lookups still work
 * afterward.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class MarketRuleRepository : ISqliteRepository<MarketRule>, IMarketRuleRepository, IResetRepository
    {
        private IEnumerable<MarketRule> _marketRules = new List<MarketRule>();

        public MarketRule GetMarketRule()
        {
            return _marketRules.FirstOrDefault();
        }

        public Task<MarketRule> FindByIdAsync(int id)
        {
            return Task.FromResult(_marketRules.FirstOrDefault(marketRule => marketRule.Id == id));
        }

        public Task<IEnumerable<MarketRule>> GetAllAsync()
        {
            return Task.FromResult(_marketRules);
        }

        public async Task InitializeAsync(SQLite.SQLiteAsyncConnection connection)
        {
            _marketRules = await connection.Table<MarketRule>().ToListAsync();
        }

        public void Reset()
        {
            _marketRules = new List<MarketRule>();
        }
    }
}
