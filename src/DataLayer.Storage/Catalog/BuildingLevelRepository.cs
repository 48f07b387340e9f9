/*
 * Caches building levels in a list that InitializeAsync loads in ascending Order, so GetAllAsync
 * returns them in that sequence. FindById and FindByIdAsync search the same list and return null
 * for an unknown Id or before initialization.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Linq;

namespace DataLayer.Storage.Catalog
{ 
    public class BuildingLevelRepository : IBuildingLevelRepository, ISqliteRepository
    {
        private List<BuildingLevel> _buildingLevels = new List<BuildingLevel>();
        public Task<IBuildingLevel> FindByIdAsync(int id) => Task.FromResult<IBuildingLevel>(FindById(id));

        public IBuildingLevel FindById(int id) => _buildingLevels.FirstOrDefault(item => item.Id == id);

        public Task<IEnumerable<IBuildingLevel>> GetAllAsync() => Task.FromResult<IEnumerable<IBuildingLevel>>(_buildingLevels);

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _buildingLevels = await connection.Table<BuildingLevel>().OrderBy(item => item.Order).ToListAsync();
        }
    }
}
