/*
 * Lists the items that a given item requires, and finds a visibility link by id.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesItemVisibilityRepository : IReadOnlyRepository<IWiringAccessoriesItemVisibility>
    {
        IEnumerable<IWiringAccessoriesItem> GetAllRequiredItemsFor(int idWiringAccessoriesItem);
        IWiringAccessoriesItemVisibility FindById(int id);
    }
}
