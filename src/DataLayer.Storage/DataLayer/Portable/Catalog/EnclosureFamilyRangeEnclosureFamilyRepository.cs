/*
 * Resolves which enclosure family range an enclosure family belongs to. It works from an in-memory
 * copy of the link table that InitializeAsync loads. GetEnclosureFamilyRange first finds the link
 * row for the family, then asks the injected range repository for the range by the link's range
 * id. Both repositories must be initialized for a non-null answer. Before InitializeAsync runs,
 * the list is empty and every lookup returns null.
 */
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public class EnclosureFamilyRangeEnclosureFamilyRepository :
        IEnclosureFamilyRangeEnclosureFamilyRepository,
        ISqliteRepository
    {
        private readonly IEnclosureFamilyRangeRepository _enclosureFamilyRangeRepository;

        /// <summary>
        /// Starts empty so that queries made before InitializeAsync return null or an empty
        /// sequence instead of throwing; InitializeAsync replaces the whole list at once.
        /// </summary>
        private List<EnclosureFamilyRangeEnclosureFamily> _enclosureFamilyRangeEnclosureFamilies =
           new List<Storage.Catalog.EnclosureFamilyRangeEnclosureFamily>();

        public EnclosureFamilyRangeEnclosureFamilyRepository(
            IEnclosureFamilyRangeRepository enclosureFamilyRangeRepository)
        {
            _enclosureFamilyRangeRepository = enclosureFamilyRangeRepository;
        }

        public IEnclosureFamilyRange GetEnclosureFamilyRange(int idEnclosureFamily)
        {
            // If several link rows name the same family, the first one in load order wins.
            IEnclosureFamilyRangeEnclosureFamily rangeEnclosureFamily =
                _enclosureFamilyRangeEnclosureFamilies.FirstOrDefault(
                    enclosureFamilyRange => enclosureFamilyRange.IdEnclosureFamily == idEnclosureFamily);

            if (rangeEnclosureFamily != null)
            {
                return _enclosureFamilyRangeRepository.FindById(rangeEnclosureFamily.IdEnclosureFamilyRange);
            }

            // Reached when the family has no link row; a link whose range id is absent from the
            // range repository also ends as null, through FindById.
            return null;
        }

        public Task<IEnclosureFamilyRangeEnclosureFamily> FindByIdAsync(int id)
        {
            return Task.FromResult<IEnclosureFamilyRangeEnclosureFamily>(_enclosureFamilyRangeEnclosureFamilies.FirstOrDefault(
                enclosureFamilyRange => enclosureFamilyRange.Id == id));
        }

        public Task<IEnumerable<IEnclosureFamilyRangeEnclosureFamily>> GetAllAsync()
        {
            // Hands out the cached list itself, not a copy; a later InitializeAsync swaps in a new
            // list, so earlier callers keep holding the old one.
            return Task.FromResult<IEnumerable<IEnclosureFamilyRangeEnclosureFamily>>(_enclosureFamilyRangeEnclosureFamilies);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _enclosureFamilyRangeEnclosureFamilies = await connection.Table<EnclosureFamilyRangeEnclosureFamily>().ToListAsync();
        }
    }
}
