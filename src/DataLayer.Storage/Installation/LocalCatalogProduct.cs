/*
 * Stores a snapshot of a catalog product: its id, reference and usage name, as filled from an
 * IProduct by LocalCatalogProductFactory.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class LocalCatalogProduct : ILocalCatalogProduct
    {
        public int IdProduct { get; set; }

        public string Reference { get; set; }

        public string UsageName { get; set; }
    }
}
