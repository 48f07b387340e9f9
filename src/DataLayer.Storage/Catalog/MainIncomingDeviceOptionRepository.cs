/*
 * Loads all options, sorted by Order, into memory when InitializeAsync runs, and serves every
 * query from that list. FindByIdAsync simply wraps FindById in a completed task.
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
    public class MainIncomingDeviceOptionRepository : ISqliteRepository<IMainIncomingDeviceOption>, IMainIncomingDeviceOptionRepository
    {
        /// <summary>
        /// False while the list is empty, so before InitializeAsync runs this reports that no
        /// visible option exists.
        /// </summary>
        public bool HasAnyVisibleOption => _options.Any(item => item.IsVisible);

        public Task<IMainIncomingDeviceOption> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public IMainIncomingDeviceOption FindById(int id)
        {
            return _options.FirstOrDefault(option => option.Id == id);
        }

        public IMainIncomingDeviceOption FindDefaultOption()
        {
            // Because the list is sorted by Order, the flagged option with the lowest Order wins
            // when several are flagged. The result is null when none is flagged.
            return _options.FirstOrDefault(option => option.IsDefault);
        }

        public Task<IEnumerable<IMainIncomingDeviceOption>> GetAllAsync()
        {
            return Task.FromResult(_options as IEnumerable<IMainIncomingDeviceOption>);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _options = await connection.Table<MainIncomingDeviceOption>().OrderBy(option => option.Order)
                .ToListAsync();
        }

        private List<MainIncomingDeviceOption> _options = new List<MainIncomingDeviceOption>();
    }
}
