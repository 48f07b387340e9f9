/*
 * Maps a row of the BrandMappings table that pairs a brand string with a mapped brand string.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    [Table("BrandMappings")]
    public class BrandMapping : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public string Brand { get; set; }
        public string MappedBrand { get; set; }
    }
}
