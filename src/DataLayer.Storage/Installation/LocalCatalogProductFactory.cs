/*
 * Copies a product's Id, Reference and UsageName into a new LocalCatalogProduct. Later changes to
 * the product do not reach the copy, and a null product throws when its Id is read.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class LocalCatalogProductFactory : ILocalCatalogProductFactory
    {
        public ILocalCatalogProduct Create(IProduct product)
        {
            return new LocalCatalogProduct
            {
                IdProduct = product.Id,
                Reference = product.Reference,
                UsageName = product.UsageName,
            };
        }
    }
}
