/*
 * Loads visibility rules from SQLite into an in-memory list, links each rule to its item and its
 * required item through the item repository, and answers which items a given item requires. The
 * lookups run synchronously over the list, and the async members wrap those results in completed
 * tasks. The item repository has to be loaded before InitializeAsync runs.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    /// <summary>
    /// Keeps every visibility rule in memory; lookups are empty until InitializeAsync has run.
    /// </summary>
    public class WiringAccessoriesItemVisibilityRepository : ISqliteRepository<IWiringAccessoriesItemVisibility>, IWiringAccessoriesItemVisibilityRepository
    {
        #region Fields
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        /// <summary>
        /// Starts empty so that lookups made before loading return nothing instead of throwing.
        /// InitializeAsync replaces this reference rather than adding to it, so a second load drops
        /// the earlier rows.
        /// </summary>
        private List<WiringAccessoriesItemVisibility> _wiringAccessoriesItemsVisibility = new List<WiringAccessoriesItemVisibility>();
        #endregion

        #region Constructor
        public WiringAccessoriesItemVisibilityRepository(IWiringAccessoriesItemRepository wiringAccessoriesItemRepository)
        {
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
        }
        #endregion

        #region Methods
        #region IReadOnlyRepository
        public IWiringAccessoriesItemVisibility FindById(int id)
        {
            // Gives the first matching rule in load order, or null when no rule has that id.
            return _wiringAccessoriesItemsVisibility.Where(item => item.Id == id).FirstOrDefault();
        }
        public Task<IWiringAccessoriesItemVisibility> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }
        public Task<IEnumerable<IWiringAccessoriesItemVisibility>> GetAllAsync()
        {
            // Returns the list held at call time; a later InitializeAsync assigns a new list that
            // earlier callers do not see.
            return Task.FromResult<IEnumerable<IWiringAccessoriesItemVisibility>>(_wiringAccessoriesItemsVisibility);
        }
        #endregion
        #region ISqliteRepository
        /// <summary>
        /// Depends on the item repository being initialised already, or both references stay null.
        /// </summary>
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // The whole table is read before any linking starts.
            _wiringAccessoriesItemsVisibility = await connection.Table<WiringAccessoriesItemVisibility>().ToListAsync();
            foreach (IWiringAccessoriesItemVisibility visibility in _wiringAccessoriesItemsVisibility)
            {
                visibility.Item = _wiringAccessoriesItemRepository.FindById(visibility.IdWiringAccessoriesItem);
                visibility.Required = _wiringAccessoriesItemRepository.FindById(visibility.IdWiringAccessoriesItemRequired);
            }
        }
        #endregion
        #region IWiringAccessoriesItemVisibilityRepository
        /// <summary>
        /// Deferred query, and may yield null entries for required ids that did not resolve;
        /// returns an empty sequence when the item has no rules.
        /// </summary>
        public IEnumerable<IWiringAccessoriesItem> GetAllRequiredItemsFor(int idWiringAccessoriesItem)
        {
            // The field is read when this method is called, not when the result is enumerated, so
            // a call made before loading stays bound to the empty list.
            return _wiringAccessoriesItemsVisibility
                .Where(item => item.IdWiringAccessoriesItem == idWiringAccessoriesItem)
                .Select(item => item.Required);
        }
        #endregion
        #endregion
    }
}
