/*
 * Creates a LocalCatalog whose Products is already an empty list, so products can be added right
 * away without a null check.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class LocalCatalogFactory : ILocalCatalogFactory
    {
        public ILocalCatalog Create()
        {
            return new LocalCatalog
            {
                Products = new List<ILocalCatalogProduct>()
            };
        }
    }
}
