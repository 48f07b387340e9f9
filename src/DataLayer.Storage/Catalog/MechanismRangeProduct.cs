/*
 * Row type that links a mechanism range to a product in a given Quantity. It also stores an
 * optional texture, a relation type and a wiring accessories state, with Id stored as the primary
 * key in column IdMechanismRangeProduct.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MechanismRangeProduct")]
    public class MechanismRangeProduct : GuidBasedObject, IMechanismRangeProduct
    {
        [PrimaryKey]
        [Column("IdMechanismRangeProduct")]
        public int Id { get; set; }
        public int IdMechanismRange { get; set; }
        /// <summary>
        /// [Ignore] keeps these object properties out of the table; only the id columns beside them
        /// are stored.
        /// </summary>
        [Ignore]
        public IMechanismRange MechanismRange { get; set; }
        public int IdProduct { get; set; }
        [Ignore]
        public IProduct Product { get; set; }
        /// <summary>
        /// Nullable, so a product can have no texture, and that is stored as null rather than as 0.
        /// </summary>
        public int? IdTexture { get; set; }
        [Ignore]
        public ITexture Texture { get; set; }
        public MechanismProductRelationType MechanismProductRelationType { get; set; }
        public int Quantity { get; set; }

        public WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
