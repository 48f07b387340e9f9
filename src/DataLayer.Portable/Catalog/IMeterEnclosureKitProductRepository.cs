using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the meter enclosure kit product repository.
    /// </summary>
    public interface IMeterEnclosureKitProductRepository : ISyncReadOnlyRepository<IMeterEnclosureKitProduct>
    {
        /// <summary>
        /// Finds the by idProduct.
        /// </summary>
        /// <param name="idProduct">The idProduct.</param>
        /// <returns>IMeterEnclosureKitProduct.</returns>
        IMeterEnclosureKitProduct FindByIdProduct(int idProduct);
    }
}
