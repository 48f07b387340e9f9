/*
 * Keeps every enclosure family range row in memory once InitializeAsync has run and answers
 * lookups from that list synchronously. The async methods wrap the same results in already
 * completed tasks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Portable.Catalog
{
    public class EnclosureFamilyRangeRepository : IEnclosureFamilyRangeRepository, ISqliteRepository
    {
        private List<EnclosureFamilyRange> _enclosureFamilyRanges =
            new List<EnclosureFamilyRange>();

        public IEnclosureFamilyRange GetDefaultEnclosureFamilyRange()
        {
            // Picks the first row with IsDefault set, in table order; null when no row is flagged
            // or the table has not been loaded.
            return _enclosureFamilyRanges.Where(e => e.IsDefault).FirstOrDefault();
        }

        public Task<IEnclosureFamilyRange> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public IEnclosureFamilyRange FindById(int id)
        {
            return _enclosureFamilyRanges.FirstOrDefault(enclosureFamilyRange => enclosureFamilyRange.Id == id);
        }

        public Task<IEnumerable<IEnclosureFamilyRange>> GetAllAsync()
        {
            // Returns the live cached list, not a snapshot.
            return Task.FromResult<IEnumerable<IEnclosureFamilyRange>>(_enclosureFamilyRanges);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _enclosureFamilyRanges = await connection.Table<EnclosureFamilyRange>().ToListAsync();
        }
    }
}
