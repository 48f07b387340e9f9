using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Sub enclosure family ranges, loaded once and found by id.
    /// </summary>
    public interface ISubEnclosureFamilyRangeRepository : ISyncReadOnlyRepository<ISubEnclosureFamilyRange>
    {
    }
}
