/*
 * Table row linking a product to a complement group by their ids.
 */
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ProductComplementGroup")]
    public class ProductComplementGroup : IProductComplementGroup
    {
        public int IdProductComplementGroup { get; set; }

        public int IdComplementGroup { get; set; }

        public int IdProduct { get; set; }
    }
}
