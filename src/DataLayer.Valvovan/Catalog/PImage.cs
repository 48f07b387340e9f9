/*
 * Maps a row of the PImages table, holding an image name and style attached to a product id.
 */
using SQLite;
using DataLayer.Portable;

namespace DataLayer.Valvovan.Catalog
{
    [Table("PImages")]
    public class PImage : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Name { get; set; }
        public string Style { get; set; }
    }
}
