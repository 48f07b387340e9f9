using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Meter appliances, loaded once and found by id.
    /// </summary>
    public interface IMeterApplianceRepository : ISyncReadOnlyRepository<IMeterAppliance>
    {
    }
}
