/*
 * Caches the enclosure family table in memory when InitializeAsync runs; FindById and GetAllAsync
 * read only that cache, so they find nothing until it has been loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Portable.Catalog
{
    public class EnclosureFamilyRepository : IEnclosureFamilyRepository, ISqliteRepository
    {
        private List<EnclosureFamily> _enclosureFamilies =
            new List<EnclosureFamily>();

        public IEnclosureFamily FindById(int id)
        {
            // Null when no row has this id; on duplicate ids the first loaded row is returned.
            return _enclosureFamilies.FirstOrDefault(enclosureFamily => enclosureFamily.Id == id);
        }

        public Task<IEnclosureFamily> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public Task<IEnumerable<IEnclosureFamily>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IEnclosureFamily>>(_enclosureFamilies);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _enclosureFamilies = await connection.Table<EnclosureFamily>().ToListAsync();
        }
    }
}
