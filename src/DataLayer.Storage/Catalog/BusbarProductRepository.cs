/*
 * Loads busbar products and attaches each one's Product object from the product repository, which
 * must be initialized first. Later lookups read only the cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class BusbarProductRepository : IBusbarProductRepository, ISqliteRepository
    {
        private readonly IProductRepository _productRepository;
        private List<BusbarProduct> _busbarProducts = new List<BusbarProduct>();

        public BusbarProductRepository(IProductRepository productRepository)
        {
            _productRepository = productRepository;
        }

        public Task<IBusbarProduct> FindByIdAsync(int id) => Task.FromResult<IBusbarProduct>(_busbarProducts.FirstOrDefault<IBusbarProduct>(busbarProduct => busbarProduct.Id == id));

        /// <summary>
        /// The null-conditional returns null in two cases: no busbar product has the Id, or the one
        /// found has no Product attached.
        /// </summary>
        public IProduct FindProductByIdBusbarProduct(int idBusbarProduct) => _busbarProducts.FirstOrDefault<BusbarProduct>(busbarProduct => busbarProduct.Id == idBusbarProduct)?.Product;

        public Task<IEnumerable<IBusbarProduct>> GetAllAsync() => Task.FromResult<IEnumerable<IBusbarProduct>>(_busbarProducts);

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _busbarProducts = await connection.Table<BusbarProduct>().ToListAsync();
            // Products are awaited one by one in load order. Each replaces Product with whatever
            // the product repository returns for IdProduct.
            foreach (BusbarProduct busbarProduct in _busbarProducts)
                busbarProduct.Product = await _productRepository.FindByIdAsync(busbarProduct.IdProduct);
        }
    }
}
