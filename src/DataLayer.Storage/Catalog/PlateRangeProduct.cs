/*
 * Maps a row of the PlateRangeProduct table, tying a plate range to a product and, optionally, a
 * texture, along with a relation type, quantity and default flag. The object properties carry
 * Ignore, so SQLite stores only their ids.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("PlateRangeProduct")]
    public class PlateRangeProduct : GuidBasedObject, IPlateRangeProduct
    {
        [Column("IdPlateRangeProduct")]
        public int Id { get; set; }
        public int IdPlateRange { get; set; }
        [Ignore]
        public IPlateRange PlateRange { get; set; }
        public int IdProduct { get; set; }
        [Ignore]
        public IProduct Product { get; set; }
        /// <summary>
        /// Null means the row has no texture.
        /// </summary>
        public int? IdTexture { get; set; }
        [Ignore]
        public ITexture Texture { get; set; }
        public PlateProductRelationType PlateProductRelationType { get; set; }
        public int Quantity { get; set; }
        public bool IsDefault { get; set; }
        public WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
