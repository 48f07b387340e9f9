/*
 * Loads all lighting areas into a list, sorted by Id, when InitializeAsync runs, and serves every
 * lookup from that list. FindById is the synchronous core that FindByIdAsync wraps in a completed
 * task. Other repositories call FindById through ILightingAreaRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class LightingAreaRepository : ISqliteRepository<ILightingArea>, ILightingAreaRepository
    {
        public ILightingArea FindById(int id)
        {
            // Returns null for an unknown id, or for any id before InitializeAsync has run.
            return _lightingAreas.FirstOrDefault(lightingArea => lightingArea.Id == id);
        }

        public Task<ILightingArea> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }
        public Task<IEnumerable<ILightingArea>> GetAllAsync()
        {
            return Task.FromResult(_lightingAreas as IEnumerable<ILightingArea>);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // The sort runs in the SQL query, so GetAllAsync yields the areas in ascending Id
            // order.
            _lightingAreas = await connection.Table<LightingArea>().OrderBy(lightingArea => lightingArea.Id).ToListAsync();
        }

        private List<LightingArea> _lightingAreas = new List<LightingArea>();
    }
}
