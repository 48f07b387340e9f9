using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Product behavior groups read from the catalogue.
    /// </summary>
    public interface IBehaviorGroupRepository : IReadOnlyRepository<IBehaviorGroup>
    {
    }
}
