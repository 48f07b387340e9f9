using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Interface IMeterEnclosureProductRepository
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.ISyncReadOnlyRepository{DataLayer.Portable.Catalog.IMeterEnclosureProduct}" />
    public interface IMeterEnclosureProductRepository : ISyncReadOnlyRepository<IMeterEnclosureProduct>
    {
        /// <summary>
        /// Finds the product with idProduct.
        /// </summary>
        /// <param name="idProduct">The idProduct.</param>
        /// <returns>IMeterEnclosureProduct.</returns>
        IMeterEnclosureProduct FindByIdProduct(int idProduct);
    }
}
