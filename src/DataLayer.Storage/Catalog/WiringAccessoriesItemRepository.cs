/*
 * Caches every WiringAccessoriesItem row from SQLite in a list and serves lookups from it. The
 * children and mechanism-function repositories call FindById while they initialize, so this
 * repository's InitializeAsync has to finish before theirs, or their references come back null.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class WiringAccessoriesItemRepository : ISqliteRepository<IWiringAccessoriesItem>, IWiringAccessoriesItemRepository
    {
        #region Fields
        private List<WiringAccessoriesItem> _wiringAccessoriesItems = new List<WiringAccessoriesItem>();
        #endregion

        #region Methods
        #region IReadOnlyRepository

        public IWiringAccessoriesItem FindById(int id)
        {
            // Linear scan that returns null for an unknown id or before InitializeAsync has run.
            return _wiringAccessoriesItems.Where(item => item.Id == id).FirstOrDefault();
        }

        public Task<IWiringAccessoriesItem> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public Task<IEnumerable<IWiringAccessoriesItem>> GetAllAsync()
        {
            // Hands out the cached list itself, not a copy.
            return Task.FromResult<IEnumerable<IWiringAccessoriesItem>>(_wiringAccessoriesItems);
        }
        #endregion
        #region ISqliteRepository
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _wiringAccessoriesItems = await connection.Table<WiringAccessoriesItem>().ToListAsync();
        }

        #endregion
        #endregion
    }
}
