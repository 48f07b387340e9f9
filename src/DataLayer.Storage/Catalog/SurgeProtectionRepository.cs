/*
 * Keeps all SurgeProtection rows in memory after InitializeAsync and answers every lookup from
 * that list. This includes finding all rows equivalent to a given configuration, which
 * SurgeProtectionProductRepository uses to collect products.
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
    public class SurgeProtectionRepository : ISqliteRepository<ISurgeProtection>, ISurgeProtectionRepository
    {
        #region Fields

        /// <summary>
        /// Empty until InitializeAsync runs, so before then FindById returns null and the
        /// equivalence search finds nothing.
        /// </summary>
        private List<SurgeProtection> _listItems = new List<SurgeProtection>();

        #endregion


        #region Methods

        public ISurgeProtection FindById(int id)
        {
            return _listItems.FirstOrDefault(item => item.Id == id);
        }

        public async Task<ISurgeProtection> FindByIdAsync(int id)
        {
            return await Task.FromResult(FindById(id));
        }

        public async Task<IEnumerable<ISurgeProtection>> GetAllAsync()
        {
            return await Task.FromResult(_listItems);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Replaces the whole list with the table contents in the order the table returns them.
            _listItems = await connection.Table<SurgeProtection>().ToListAsync();
        }
        #endregion

        public IList<ISurgeProtection> FindEquivalentSurgeProtections(ISurgeProtection surgeProtection)
        {
            // ToList materializes the matches as a snapshot. Each stored item is tested with its
            // own IsEquivalent, so a null argument matches only rows whose four criteria are all
            // null.
            return _listItems.Where<ISurgeProtection>(item => item.IsEquivalent(surgeProtection)).ToList();
        }

    }
}
