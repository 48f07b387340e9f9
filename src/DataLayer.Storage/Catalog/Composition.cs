/*
 * Maps a Composition row: the Quantity of product IdProduct inside parent product IdProductParent,
 * at position Order.
 */
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("Composition")]
    public class Composition : IComposition
    {
        public int IdComposition { get; set; }
        public int IdProduct { get; set; }
        public int IdProductParent { get; set; }
        public int Order { get; set; }
        public decimal Quantity { get; set; }
    }
}
