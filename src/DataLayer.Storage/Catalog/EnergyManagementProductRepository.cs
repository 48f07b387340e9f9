/*
 * Adds product links and product-id lookup to the inherited load of EnergyManagementProduct rows.
 * Each row's Product is resolved once, right after the base load, so the product repository must
 * already hold its data.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class EnergyManagementProductRepository : SyncReadOnlyRepository<EnergyManagementProduct, IEnergyManagementProduct>, IEnergyManagementProductRepository
    {
        private readonly IProductRepository _productRepository;

        public EnergyManagementProductRepository(IProductRepository productRepository)
        {
            _productRepository = productRepository;
        }

        public override async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            await base.InitializeAsync(connection);
            // Runs after the base load has filled Values. Each Product is fixed here and not
            // refreshed later.
            foreach(var energyManagementProduct in this.Values)
            {
                energyManagementProduct.Product = _productRepository.FindById(energyManagementProduct.IdProduct);
            }
        }

        public IEnergyManagementProduct FindByIdProduct(int idProduct)
        {
            // Returns the first row in Values order with this product id, or null. Later rows with
            // the same id are never returned.
            return this.Values.FirstOrDefault(product => product.IdProduct == idProduct);
        }
    }
}
