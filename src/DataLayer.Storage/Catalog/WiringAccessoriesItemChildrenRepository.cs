/*
 * Keeps an in-memory list of parent-child item links loaded from SQLite and answers lookups
 * against it. InitializeAsync must run after the item repository has loaded, because it resolves
 * each link's Parent and Child through that repository's FindById. Before that call every query
 * sees an empty list. The async members wrap synchronous results in completed tasks.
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
    public class WiringAccessoriesItemChildrenRepository : ISqliteRepository<IWiringAccessoriesItemChildren>, IWiringAccessoriesItemChildrenRepository
    {
        #region Fields
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        /// <summary>
        /// Starts empty so queries made before InitializeAsync return no results instead of
        /// failing. InitializeAsync replaces the whole list on load.
        /// </summary>
        private List<WiringAccessoriesItemChildren> _wiringAccessoriesItemChildren = new List<WiringAccessoriesItemChildren>();
        #endregion

        #region Constructor
        public WiringAccessoriesItemChildrenRepository(IWiringAccessoriesItemRepository wiringAccessoriesItemRepository)
        {
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
        }
        #endregion

        #region Methods
        #region IReadOnlyRepository
        public IWiringAccessoriesItemChildren FindById(int id)
        {
            return _wiringAccessoriesItemChildren.FirstOrDefault(item => item.Id == id);
        }
        public Task<IWiringAccessoriesItemChildren> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }
        public Task<IEnumerable<IWiringAccessoriesItemChildren>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IWiringAccessoriesItemChildren>>(_wiringAccessoriesItemChildren);
        }
        #endregion
        #region ISqliteRepository
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _wiringAccessoriesItemChildren = await connection.Table<WiringAccessoriesItemChildren>().ToListAsync();
            foreach (IWiringAccessoriesItemChildren itemChildren in _wiringAccessoriesItemChildren)
            {
                // The item repository's FindById returns null for an id it does not hold, which
                // leaves Parent or Child null.
                itemChildren.Parent = _wiringAccessoriesItemRepository.FindById(itemChildren.IdWiringAccessoriesItemParent);
                itemChildren.Child = _wiringAccessoriesItemRepository.FindById(itemChildren.IdWiringAccessoriesItemChild);
            }
        }
        #endregion
        #region IWiringAccessoriesItemChildrenRepository
        public IEnumerable<IWiringAccessoriesItem> GetAllChildrenOf(int idParentWiringAccessories)
        {
            // Returns the linked children sorted by their own Order. The query is lazy, so the
            // list is read when the result is enumerated, not when this method is called.
            return _wiringAccessoriesItemChildren
                .Where(item => item.IdWiringAccessoriesItemParent == idParentWiringAccessories)
                .Select(item => item.Child)
                .OrderBy(item => item.Order);
        }
        public IWiringAccessoriesItem GetParentOf(int idChildWiringAccessories)
        {
            // Returns the parent of the first link naming this child, or null when none does. A
            // child linked under several parents yields only the first match in list order.
            return _wiringAccessoriesItemChildren.Find(item => item.IdWiringAccessoriesItemChild == idChildWiringAccessories)?.Parent;
        }
        public int GetDefaultQuantity(int idParent, int idChild)
        {
            // -1 means either no link exists or the link has no stored quantity. For example,
            // parent 5 and child 8 with a null DefaultChildQuantity give -1.
            return _wiringAccessoriesItemChildren.Find(item => item.IdWiringAccessoriesItemChild == idChild && item.IdWiringAccessoriesItemParent == idParent)?.DefaultChildQuantity ?? -1;
        }
        public int GetDefaultChildId(int idParent)
        {
            IEnumerable<WiringAccessoriesItemChildren> results = _wiringAccessoriesItemChildren
                .Where(item => item.IdWiringAccessoriesItemParent == idParent)
                .OrderBy(item => item.Child.Order)
                .ToList();

            // A child with default quantity 1 wins over children with a lower Order. For example,
            // Orders 1 (quantity 2) and 3 (quantity 1) give the Order-3 child. With no such child
            // the first by Order is used, and -1 is returned when the parent has no children.
            IWiringAccessoriesItemChildren result = results.Where(item => item.DefaultChildQuantity == 1).FirstOrDefault();
            if (result == null)
            {
                result = results.FirstOrDefault();
            }

            if (result == null)
            {
                return -1;
            }

            return result.IdWiringAccessoriesItemChild;
        }
        #endregion
        #endregion
    }
}
