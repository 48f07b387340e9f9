using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the energy management product repository.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.ISyncReadOnlyRepository{DataLayer.Portable.Catalog.IEnergyManagementProduct}" />
    public interface IEnergyManagementProductRepository : ISyncReadOnlyRepository<IEnergyManagementProduct>
    {
        /// <summary>
        /// Finds the by idProduct.
        /// </summary>
        /// <param name="idProduct">The idProduct.</param>
        /// <returns>IEnergyManagementProduct.</returns>
        IEnergyManagementProduct FindByIdProduct(int idProduct);
    }
}
