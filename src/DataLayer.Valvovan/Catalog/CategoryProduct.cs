/*
 * Maps a link between a category and a product, with a position value for the product within that
 * link.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    public class CategoryProduct : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public int Position { get; set; }
        public int CategoryId { get; set; }
        public int ProductId { get; set; }
    }
}
