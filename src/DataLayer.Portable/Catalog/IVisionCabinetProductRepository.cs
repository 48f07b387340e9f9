/*
 * Finds the vision cabinet configuration for a product, keyed by the product id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface IVisionCabinetProductRepository : IReadOnlyRepository<IVisionCabinetProduct>
    {
        IVisionCabinetProduct FindByIdProduct(int idProduct);
    }
}
