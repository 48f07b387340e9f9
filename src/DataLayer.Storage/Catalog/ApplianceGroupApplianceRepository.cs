/*
 * Holds the appliance-to-group join rows in memory after InitializeAsync loads the whole
 * ApplianceGroupAppliance table, and answers every lookup from that list without going back to the
 * database. Until InitializeAsync completes, the list is empty, so lookups return null, an empty
 * sequence or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class ApplianceGroupApplianceRepository : ISqliteRepository<IApplianceGroupAppliance>, IApplianceGroupApplianceRepository
    {
        private List<ApplianceGroupAppliance> _applianceGroupAppliances = new List<ApplianceGroupAppliance>();

        public Task<IApplianceGroupAppliance> FindByIdAsync(int id) => Task.FromResult<IApplianceGroupAppliance>(_applianceGroupAppliances.FirstOrDefault(applianceGroupAppliance => applianceGroupAppliance.Id == id));

        public IEnumerable<IApplianceGroupAppliance> GetAll() => _applianceGroupAppliances;

        public Task<IEnumerable<IApplianceGroupAppliance>> GetAllAsync() => Task.FromResult<IEnumerable<IApplianceGroupAppliance>>(_applianceGroupAppliances);

        public int GetApplianceGroupIdByApplianceId(int applianceId)
        {
            ApplianceGroupAppliance forAppliance = _applianceGroupAppliances.FirstOrDefault(aga => aga.IdAppliance == applianceId);
            // If several rows link the same appliance, the first one in load order wins. If none
            // do, 0 is returned instead of null.
            if (forAppliance == null)
                return 0;
            return forAppliance.IdApplianceGroup;
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection) => _applianceGroupAppliances = await connection.Table<ApplianceGroupAppliance>().ToListAsync();
    }
}
