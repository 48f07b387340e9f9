/*
 * Read queries for plate range products: an asynchronous lookup of plate textures for a wiring
 * accessory range, and two synchronous filters by plate range, the second also narrowed by plate
 * texture.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface IPlateRangeProductRepository : IReadOnlyRepository<IPlateRangeProduct>
    {
        Task<IEnumerable< ITexture>> GetPlateTexturesByIdWiringAccessoryRangeAsync(int idWiringAccessoryRange);
        IEnumerable<IPlateRangeProduct> GetPlateRangeProductsByPlateRange(int idPlateRange);
        IEnumerable<IPlateRangeProduct> GetPlateRangeProductsByPlateRangeAndPlateTexture(int idPlateRange, int idPlateTexture);
    }
}
