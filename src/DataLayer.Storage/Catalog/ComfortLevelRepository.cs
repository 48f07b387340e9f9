/*
 * Caches all ComfortLevel rows in memory on InitializeAsync and answers lookups by id, requests
 * for the full set, and requests for the visible levels in Order sequence.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class ComfortLevelRepository : IComfortLevelRepository, ISqliteRepository
    {
        List<ComfortLevel> _comfortLevels = new List<ComfortLevel>();

        public Task<IComfortLevel> FindByIdAsync(int id)
        {
            return Task.FromResult<IComfortLevel>(_comfortLevels.FirstOrDefault(cl => cl.Id == id));
        }

        public Task<IEnumerable<IComfortLevel>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IComfortLevel>>(_comfortLevels);
        }

        public async Task<List<IComfortLevel>> GetVisibleComfortLevelsAsync()
        {
            // Builds a new list from GetAllAsync, so callers can change the result without
            // touching the cache; because OrderBy is stable, levels with equal Order keep their
            // load order.
            return (await GetAllAsync().ConfigureAwait(false)).Where(cl => cl.IsVisible).OrderBy(cl => cl.Order).ToList();
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _comfortLevels = await connection.Table<ComfortLevel>().ToListAsync();
        }
    }
}
