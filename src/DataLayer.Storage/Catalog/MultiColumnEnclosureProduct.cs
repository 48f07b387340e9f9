/*
 * Maps a row of the MultiColumnEnclosureProduct table, keyed by IdMultiColumnEnclosureProduct,
 * holding a multi-column enclosure's column, row, rail and module counts. IdProduct and
 * IdSubEnclosureFamilyRange are foreign keys that MultiColumnEnclosureProductRepository turns into
 * Product and SubEnclosureFamilyRange.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MultiColumnEnclosureProduct")]
    public class MultiColumnEnclosureProduct : GuidBasedObject, IMultiColumnEnclosureProduct
    {
        [PrimaryKey, Column("IdMultiColumnEnclosureProduct")]
        public int Id { get; set; }
        public int IdProduct { get; set; }
        public IProduct Product { get; set; }
        public int IdSubEnclosureFamilyRange { get; set; }
        public ISubEnclosureFamilyRange SubEnclosureFamilyRange { get; set; }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        /// <summary>
        /// Module counts are decimal, so fractional values can be stored.
        /// </summary>
        public decimal ModuleCount { get; set; }
        public int RailCount { get; set; }
        public int RailColumnCount { get; set; }
        public int MultimediaColumnCount { get; set; }
        public int RailPerColumnCount { get; set; }
        public decimal ModulePerRailCount { get; set; }
    }
}
