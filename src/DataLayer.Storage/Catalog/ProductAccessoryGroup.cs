/*
 * Links a product to an accessory group by their ids, one row per pairing.
 */
using DataLayer.Portable.Catalog;

namespace DataLayer.Storage.Catalog
{
    public class ProductAccessoryGroup : IProductAccessoryGroup
    {
        public int IdProductAccessoryGroup { get; set; }

        public int IdAccessoryGroup { get; set; }

        public int IdProduct { get; set; }
    }
}
