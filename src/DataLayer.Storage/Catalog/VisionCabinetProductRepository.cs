/*
 * Loads every VisionCabinetProduct row into memory and attaches each row's product through the
 * injected product repository. That repository needs to be initialized first for Product to be
 * resolved. Lookups by id or by product id then run over the cached list, and before
 * InitializeAsync they find nothing.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class VisionCabinetProductRepository : ISqliteRepository<IVisionCabinetProduct>, IVisionCabinetProductRepository
    {
        readonly IProductRepository _productRepository;

        List<VisionCabinetProduct> _visionCabinetProducts = new List<VisionCabinetProduct>();

        public VisionCabinetProductRepository(IProductRepository productRepository)
        {
            _productRepository = productRepository;
        }

        #region Methods

        /// <summary>
        /// Returns the first cached row for the product, or null; if several rows share a product
        /// id, only the first is reachable here.
        /// </summary>
        public IVisionCabinetProduct FindByIdProduct(int idProduct)
        {
            return _visionCabinetProducts.FirstOrDefault(item => item.IdProduct == idProduct);
        }

        #endregion

        #region IInfrastructureRepository impl

        public Task<IVisionCabinetProduct> FindByIdAsync(int id)
        {
            return Task.FromResult(_visionCabinetProducts.FirstOrDefault(item => item.Id == id) as IVisionCabinetProduct);
        }

        public Task<IEnumerable<IVisionCabinetProduct>> GetAllAsync()
        {
            return Task.FromResult(_visionCabinetProducts.Select(item => item as IVisionCabinetProduct));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Replacing the list rather than adding to it means a second InitializeAsync reloads
            // from scratch.
            _visionCabinetProducts = await connection.Table<VisionCabinetProduct>().ToListAsync();
            foreach (var item in _visionCabinetProducts)
            {
                item.Product = _productRepository.FindById(item.IdProduct);
            }
        }

        #endregion
    }
}
