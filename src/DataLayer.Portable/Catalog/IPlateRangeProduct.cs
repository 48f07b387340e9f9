/*
 * Ties a plate range to a product with an optional texture, a relation type, a quantity, a default
 * flag and a state.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the plate range product.
    /// </summary>
    public interface IPlateRangeProduct : IBaseDataObject, IGuidBasedObject
    {
        int IdPlateRange { get; set; }
        IPlateRange PlateRange { get; set; }
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        /// <summary>
        /// IdTexture is nullable, so callers must allow for a link with no texture.
        /// </summary>
        int? IdTexture { get; set; }
        ITexture Texture { get; set; }
        PlateProductRelationType PlateProductRelationType { get; set; }
        int Quantity { get; set; }
        bool IsDefault { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
