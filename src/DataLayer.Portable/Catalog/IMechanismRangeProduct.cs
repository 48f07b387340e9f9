/*
 * Ties a mechanism range to a product, with an optional texture, a relation type, a quantity and a
 * state.
 */
using DataLayer.Portable.Infrastructure;
using SQLite;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the MechanismRangeProduct.
    /// </summary>
    public interface IMechanismRangeProduct : IBaseDataObject, IGuidBasedObject
    {
        int IdMechanismRange { get; set; }
        /// <summary>
        /// sqlite-net's Ignore attribute, which tells its mapper to skip a property, marks the
        /// MechanismRange and Texture references.
        /// </summary>
        [Ignore]
        IMechanismRange MechanismRange { get; set; }
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        int? IdTexture { get; set; }
        [Ignore]
        ITexture Texture { get; set; }
        MechanismProductRelationType MechanismProductRelationType { get; set; }
        int Quantity { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
