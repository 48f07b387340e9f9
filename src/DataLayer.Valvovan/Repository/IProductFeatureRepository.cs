/*
 * Declares one async lookup of all features belonging to a product id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;

namespace DataLayer.Valvovan.Repository
{
    public interface IProductFeatureRepository
    {
        Task<IEnumerable<ProductFeature>> GetProductFeaturesForProductAsync(int productId);
    }
}
