/*
 * Keeps all Location rows in memory. InitializeAsync loads the table sorted by Order, and the
 * lookup methods then search that list without touching the database. Until InitializeAsync
 * completes, every lookup sees an empty list and returns null or an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Installation
{
    public class LocationRepository : ISqliteRepository<ILocation>, ILocationRepository
    {
        private List<Location> _locations = new List<Location>();

        public Task<ILocation> FindByIdAsync(int id)
        {
            return Task.FromResult<ILocation>(_locations.FirstOrDefault(location => location.Id == id));
        }

        public ILocation FindById(int id)
        {
            return _locations.FirstOrDefault(location => location.Id == id);
        }

        /// <summary>
        /// When labels repeat, returns the first match in Order sequence; returns null when none
        /// matches.
        /// </summary>
        public ILocation FindByLabel(string label)
        {
            return _locations.FirstOrDefault(location => location.Label == label);
        }

        public Task<IEnumerable<ILocation>> GetAllAsync()
        {
            // Hands out the cached list itself, not a copy, wrapped in a completed task.
            return Task.FromResult<IEnumerable<ILocation>>(_locations);
        }

        /// <summary>
        /// Replaces the whole cache with a fresh read, so calling this again reloads rather than
        /// appends; SQLite does the sort by Order.
        /// </summary>
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _locations = await connection
                               .Table<Location>()
                               .OrderBy(location => location.Order)
                               .ToListAsync();
        }
    }
}
