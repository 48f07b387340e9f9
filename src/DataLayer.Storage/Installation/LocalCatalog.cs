/*
 * Holds the list of products in a local catalog; the list is null unless set, as
 * LocalCatalogFactory does.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class LocalCatalog : ILocalCatalog
    {
        public IList<ILocalCatalogProduct> Products { get; set; }
    }
}
