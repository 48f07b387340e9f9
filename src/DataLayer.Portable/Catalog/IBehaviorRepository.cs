using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Product behaviors read from the catalogue.
    /// </summary>
    public interface IBehaviorRepository : IReadOnlyRepository<IBehavior>
    {
    }
}
