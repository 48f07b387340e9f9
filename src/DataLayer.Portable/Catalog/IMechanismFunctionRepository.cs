using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Mechanism functions, loaded once and sorted by label.
    /// </summary>
    public interface IMechanismFunctionRepository : ISyncReadOnlyRepository<IMechanismFunction>
    {
    }
}
