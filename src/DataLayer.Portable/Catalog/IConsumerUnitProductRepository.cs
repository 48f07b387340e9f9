using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the consumer unit product repository.
    /// </summary>
    public interface IConsumerUnitProductRepository : IReadOnlyRepository<IConsumerUnitProduct>
    {
        /// <summary>
        /// Finds the by id product.
        /// </summary>
        /// <param name="idProduct">The id product.</param>
        /// <returns>IConsumerUnitProduct.</returns>
        IConsumerUnitProduct FindByIdProduct(int idProduct);
    }
}
