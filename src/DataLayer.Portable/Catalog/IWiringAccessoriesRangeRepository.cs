/*
 * Finds a range by id, returns the default and autonomous ranges, and reports whether the
 * fastening type option is visible.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesRangeRepository : IReadOnlyRepository<IWiringAccessoriesRange>
    {
        IWiringAccessoriesRange FindById(int id);
        IWiringAccessoriesRange GetDefaultWiringAccessoriesRange();
        bool IsFasteningTypeOptionVisible();
        IWiringAccessoriesRange GetAutonomousWiringAccessoriesRange();
    }
}
