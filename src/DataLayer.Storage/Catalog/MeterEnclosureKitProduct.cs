/*
 * Maps a row of the MeterEnclosureKitProduct table, keyed by the IdMeterEnclosureKitProduct
 * column, giving a kit's module, column and rail counts and which kinds of kit it is.
 * MeterEnclosureKitProductRepository fills Product from IdProduct.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MeterEnclosureKitProduct")]
    public class MeterEnclosureKitProduct : GuidBasedObject, IMeterEnclosureKitProduct
    {
        [PrimaryKey, Column("IdMeterEnclosureKitProduct")]
        public int Id { get; set; }
        public int IdProduct { get; set; }
        public IProduct Product { get; set; }
        /// <summary>
        /// ModuleCount and ModulePerRailCount are decimal, so fractional counts can be stored.
        /// </summary>
        public decimal ModuleCount { get; set; }
        public int ColumnCount { get; set; }
        public int RailCount { get; set; }
        public decimal ModulePerRailCount { get; set; }
        public bool IsMeterKit { get; set; }
        public bool IsDistributionKit { get; set; }
        public bool IsMultimediaKit { get; set; }
        public int RailColumnCount { get; set; }
        public int RailPerColumnCount { get; set; }
    }
}
