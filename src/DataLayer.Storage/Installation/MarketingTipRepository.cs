/*
 * Keeps every MarketingTip row in memory after InitializeAsync, then answers id lookups and full
 * listings from that list. Unlike LocationRepository, it applies no sort. Before initialization
 * the list is empty, so FindByIdAsync returns null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Installation
{
    public class MarketingTipRepository : ISqliteRepository<IMarketingTip>, IMarketingTipRepository
    {
        private List<MarketingTip> _marketingTips = new List<MarketingTip>();

        public Task<IMarketingTip> FindByIdAsync(int id)
        {
            return Task.FromResult<IMarketingTip>(
                _marketingTips.FirstOrDefault(marketingTip => marketingTip.Id == id));
        }

        public Task<IEnumerable<IMarketingTip>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IMarketingTip>>(_marketingTips);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Each call replaces the cached list rather than adding to it.
            _marketingTips = await connection.Table<MarketingTip>().ToListAsync();
        }
    }
}
