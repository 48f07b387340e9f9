/*
 * Navigates item parent-child links: a parent's children, a child's parent, and a default quantity
 * and default child id.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesItemChildrenRepository : IReadOnlyRepository<IWiringAccessoriesItemChildren>
    {
        IWiringAccessoriesItemChildren FindById(int id);
        IEnumerable<IWiringAccessoriesItem> GetAllChildrenOf(int idParentWiringAccessories);
        IWiringAccessoriesItem GetParentOf(int idChildWiringAccessories);
        /// <summary>
        /// Returns a plain int, although the link's DefaultChildQuantity is nullable.
        /// </summary>
        int GetDefaultQuantity(int idParent, int idChild);
        int GetDefaultChildId(int idParent);
    }
}
