/*
 * Table row attaching a product to a guide node, with an Order value to sort products within that
 * node.
 */
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ProductGuideNodeProduct")]
    public class ProductGuideNodeProduct
    {
        [PrimaryKey]
        public int IdProductGuideNodeProduct { get; set; }

        [NotNull]
        public int IdProductGuideNode { get; set; }

        [NotNull]
        public int IdProduct { get; set; }

        public int Order { get; set; }
    }
}
