/*
 * Maps a row of the MeterEnclosureProduct table, keyed by IdMeterEnclosureProduct, giving an
 * enclosure's column count and dimensions; MeterEnclosureProductRepository fills Product from
 * IdProduct.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MeterEnclosureProduct")]
    public class MeterEnclosureProduct : GuidBasedObject, IMeterEnclosureProduct
    {
        [PrimaryKey, Column("IdMeterEnclosureProduct")]
        public int Id { get; set; }
        public int IdProduct { get; set; }
        public IProduct Product { get; set; }
        public int ColumnCount { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
