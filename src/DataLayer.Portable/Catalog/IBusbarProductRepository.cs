using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the busbar products repository.
    /// </summary>
    public interface IBusbarProductRepository : IReadOnlyRepository<IBusbarProduct>
    {
        /// <summary>
        /// Finds the product by the id busbar product parameter.
        /// </summary>
        /// <param name="idBusbarProduct">The id busbar product.</param>
        /// <returns>IProduct.</returns>
        IProduct FindProductByIdBusbarProduct(int idBusbarProduct);
    }
}
