/*
 * Declares accessory lookups by product id: all accessories, or the subsets named mandatory,
 * optional, similar and replacement, each returned synchronously as a list.
 */
using System.Collections.Generic;
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface IAccessoryRepository : IReadOnlyRepository<Accessory>, IRepository
    {
        List<Accessory> GetProductAccessories(int productId);

        List<Accessory> GetMandatoryProductAccessories(int productId);

        List<Accessory> GetOptionalProductAccessories(int productId);

        List<Accessory> GetSimilarProductAccessories(int productId);

        List<Accessory> GetReplacementProductAccessories(int productId);
    }
}
