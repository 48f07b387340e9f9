/*
 * Serves BrandMapping rows by id or as a full set from an in-memory list, which InitializeAsync
 * fills from a SQLite connection and Reset swaps for an empty one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    /// <summary>
    /// Caches the BrandMapping table in memory; it is empty until InitializeAsync and again after
    /// Reset.
    /// </summary>
    public class BrandMappingRepository : ISqliteRepository<BrandMapping>, IBrandMappingRepository, IResetRepository
    {
        private IEnumerable<BrandMapping> _brandMappings = new List<BrandMapping>();

        #region Find

        public Task<IEnumerable<BrandMapping>> GetAllAsync()
        {
            // Callers get the cached list itself; a later Reset or reload swaps in a new list and
            // leaves earlier references unchanged.
            return Task.FromResult(_brandMappings);
        }

        public Task<BrandMapping> FindByIdAsync(int id)
        {
            // Yields null when no row has the id; with duplicate ids, the first loaded row wins.
            return Task.FromResult(_brandMappings.FirstOrDefault(brandMapping => brandMapping.Id == id));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
           // The cache is replaced only after the whole table loads, so a failed query keeps the
           // previous list.
           _brandMappings = await connection.Table<BrandMapping>().ToListAsync();
        }

        #endregion

        public void Reset()
        {
            _brandMappings = new List<BrandMapping>();
        }
    }
}
