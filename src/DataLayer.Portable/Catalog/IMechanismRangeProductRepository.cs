using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the mechanism range product repository.
    /// </summary>
    public interface IMechanismRangeProductRepository : ISyncReadOnlyRepository<IMechanismRangeProduct>
    {
        /// <summary>
        /// Gets the rocker textures by id range of accessory.
        /// </summary>
        /// <param name="idWiringAccessoryRange">The idWiringAccessoryRange.</param>
        /// <returns>IEnumerable&lt;ITexture&gt;.</returns>
        Task<IEnumerable<ITexture>> GetRockerTexturesByIdWiringAccessoryRange(int idWiringAccessoryRange);

        /// <summary>
        /// Gets the mechanism range product by its idMechanismRange.
        /// </summary>
        /// <param name="idMechanismRange">The idMechanismRange.</param>
        /// <returns>IEnumerable&lt;IMechanismRangeProduct&gt;.</returns>
        IEnumerable<IMechanismRangeProduct> GetMechanismRangeProductsByMechanismRange(int idMechanismRange);

        /// <summary>
        /// Gets the mechanism range product by its parameters.
        /// </summary>
        IEnumerable<IMechanismRangeProduct> GetMechanismRangeProducts(int idMechanismRange, int idMechanismTexture,
            MechanismProductRelationType mechanismProductRelationType);
    }
}
