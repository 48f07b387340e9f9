/*
 * Looks up one wiring accessories item by its integer id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesItemRepository : IReadOnlyRepository<IWiringAccessoriesItem>
    {
        IWiringAccessoriesItem FindById(int id);
    }
}
