using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Marketing tips read from the catalogue.
    /// </summary>
    public interface IMarketingTipRepository : IReadOnlyRepository<IMarketingTip>
    {
    }
}
