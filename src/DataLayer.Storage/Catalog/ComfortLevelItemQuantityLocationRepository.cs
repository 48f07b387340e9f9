/*
 * Loads all comfort-level item quantity rows into memory and attaches each row's wiring
 * accessories item through the injected item repository. Lookups then run against that list, and
 * GetItemsForComfortLevel filters it by comfort level id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class ComfortLevelItemQuantityLocationRepository : IComfortLevelItemQuantityLocationRepository, ISqliteRepository
    {
        /// <summary>
        /// Queried once per row during InitializeAsync; the items it returns at that moment stay
        /// attached to the rows.
        /// </summary>
        readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;

        List<ComfortLevelItemQuantityLocation> _comfortLevelItemQuantityLocations = new List<ComfortLevelItemQuantityLocation>();
        
        public ComfortLevelItemQuantityLocationRepository(IWiringAccessoriesItemRepository wiringAccessoriesItemRepository)
        {
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
        }
        
        public Task<IComfortLevelItemQuantityLocation> FindByIdAsync(int id)
        {
            return Task.FromResult<IComfortLevelItemQuantityLocation>(_comfortLevelItemQuantityLocations.FirstOrDefault(cl => cl.Id == id));
        }

        public Task<IEnumerable<IComfortLevelItemQuantityLocation>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IComfortLevelItemQuantityLocation>>(_comfortLevelItemQuantityLocations);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _comfortLevelItemQuantityLocations = await connection.Table<ComfortLevelItemQuantityLocation>().ToListAsync();
            
            foreach (var cll in _comfortLevelItemQuantityLocations)
            {
                // Resolves the item once, at load time; whatever FindById returns, null included,
                // is stored as it is and not refreshed later.
                cll.WiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(cll.IdWiringAccessoriesItem);
            }
        }

        public IEnumerable<IComfortLevelItemQuantityLocation> GetItemsForComfortLevel(int idComfortLevel)
        {
            // Deferred Where over the list held at call time; a later InitializeAsync replaces the
            // field but not the source of a sequence already returned.
            return _comfortLevelItemQuantityLocations.Where(item => item.IdComfortLevel == idComfortLevel);
        }
    }
}
