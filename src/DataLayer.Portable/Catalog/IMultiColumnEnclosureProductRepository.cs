using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the multi column enclosure product repository.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.ISyncReadOnlyRepository{DataLayer.Portable.Catalog.IMultiColumnEnclosureProduct}" />
    public interface IMultiColumnEnclosureProductRepository : ISyncReadOnlyRepository<IMultiColumnEnclosureProduct>
    {
        /// <summary>
        /// Finds the by idProduct.
        /// </summary>
        /// <param name="idProduct">The idProduct.</param>
        /// <returns>IMultiColumnEnclosureProduct.</returns>
        IMultiColumnEnclosureProduct FindByIdProduct(int idProduct);
    }
}
