/*
 * Loads all power sources into memory on InitializeAsync and serves lookups from that list,
 * wrapped in completed tasks. Before initialization, each lookup returns null or an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class PowerSourceRepository : IPowerSourceRepository, ISqliteRepository
    {
        private List<PowerSource> _powerSources = new List<PowerSource>();

        public Task<IPowerSource> FindByIdAsync(int id)
        {
            return Task.FromResult<IPowerSource>(_powerSources.FirstOrDefault(powerSource => powerSource.Id == id));
        }

        public Task<IPowerSource> GetDefaultPowerSourceAsync(PowerNetworkType powerNetworkType)
        {
            // Returns the first default for the network type in table order. If several rows are
            // marked default, the first one wins. Returns null if none is marked.
            return Task.FromResult<IPowerSource>(_powerSources.FirstOrDefault(powerSource => powerSource.IsDefault && powerSource.PowerNetworkType == powerNetworkType));
        }

        public Task<IPowerSource> GetPowerSourceAsync(PowerNetworkType powerNetworkType, EarthingSystems earthingSystems, decimal nominalCurrent)
        {
            // Nominal current must match exactly as a decimal. A request for 32 does not pick a 40
            // source.
            return Task.FromResult<IPowerSource>(_powerSources.FirstOrDefault(powerSource => powerSource.PowerNetworkType == powerNetworkType && powerSource.EarthingSystems == earthingSystems && powerSource.NominalCurrent == nominalCurrent));
        }

        public Task<IEnumerable<IPowerSource>> GetAllAsync()
        {
            // Hands back the stored list itself, not a copy.
            return Task.FromResult<IEnumerable<IPowerSource>>(_powerSources);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _powerSources = await connection.Table<PowerSource>().ToListAsync();
        }
    }
}
