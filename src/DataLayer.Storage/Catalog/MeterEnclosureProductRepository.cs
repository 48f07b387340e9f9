/*
 * Loads meter enclosure product rows, attaches each row's product from the product repository, and
 * looks up an enclosure by product id.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class MeterEnclosureProductRepository : SyncReadOnlyRepository<MeterEnclosureProduct, IMeterEnclosureProduct>, IMeterEnclosureProductRepository
    {
        private readonly IProductRepository _productRepository;

        public MeterEnclosureProductRepository(IProductRepository productRepository)
        {
            _productRepository = productRepository;
        }

        public override async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            await base.InitializeAsync(connection);

            // Walks Values after the base call; products resolve only if the product repository
            // was initialized beforehand.
            foreach (var product in Values)
            {
                product.Product = _productRepository.FindById(product.IdProduct);
            }
        }

        public IMeterEnclosureProduct FindByIdProduct(int idProduct)
        {
            // Returns the first match or null; the product id is not the row key, so this is a
            // scan.
            return Values.FirstOrDefault(product => product.IdProduct == idProduct);
        }
    }
}
