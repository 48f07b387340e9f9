using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Repository of client product records; one of them is the default record.
    /// </summary>
    public interface IClientProductRepository : IReadOnlyRepository<IClientProduct>
    {
        /// <summary>
        /// Gets the default client product.
        /// </summary>
        IClientProduct GetDefaultClientProduct();
    }
}
