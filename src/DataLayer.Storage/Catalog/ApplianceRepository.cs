/*
 * Loads appliances in ascending Order, then fills in each one's pictogram path and product list
 * before any lookup is served. After that, every query reads only the cached sequence. The product
 * repository must already be initialized when InitializeAsync runs, because products are fetched
 * from it by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class ApplianceRepository : ISqliteRepository<IAppliance>, IApplianceRepository
    {
        private readonly IProductRepository _productRepository;
        private readonly ILocalImageService _localImageService;
        /// <summary>
        /// Declared as IAppliance, but InitializeAsync stores Appliance instances here, and its
        /// loop relies on each element being an Appliance.
        /// </summary>
        private IEnumerable<IAppliance> _appliances = new List<IAppliance>();

        public ApplianceRepository(ILocalImageService localImageService, IProductRepository productRepository)
        {
            _localImageService = localImageService;
            _productRepository = productRepository;
        }

        public Task<IEnumerable<IAppliance>> GetAllAsync(ApplianceMode applianceMode) => Task.FromResult<IEnumerable<IAppliance>>(_appliances.Where(c => c.ApplianceMode == applianceMode));

        /// <summary>
        /// The parameterless overload returns only Distribution appliances, not every appliance.
        /// </summary>
        public Task<IEnumerable<IAppliance>> GetAllAsync() => GetAllAsync(ApplianceMode.Distribution);

        public Task<IAppliance> FindByIdAsync(int id) => Task.FromResult<IAppliance>(FindById(id));

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _appliances = await connection.Table<Appliance>().OrderBy(appliance => appliance.Order).ToListAsync();
            // The whole join table is read once up front and filtered per appliance in memory, so
            // there is no separate query for each appliance.
            List<ApplianceProduct> productsToFind = await connection.Table<ApplianceProduct>().ToListAsync();
            foreach (Appliance appliance in _appliances)
            {
                appliance.PictogramFilePath = _localImageService.GetFileName(appliance.PictogramFileName, _localImageService.AppliancePictograph);
                List<IProduct> foundProducts = new List<IProduct>();
                // Products are awaited one at a time in join-row order. Whatever FindByIdAsync
                // returns is added as is, with no check.
                foreach (ApplianceProduct applianceProduct in productsToFind.Where(product => product.IdAppliance == appliance.Id))
                    foundProducts.Add(await _productRepository.FindByIdAsync(applianceProduct.IdProduct));
                appliance.Products = foundProducts;
            }
        }

        public Task<IAppliance> GetFirstRccbAppliance() => Task.FromResult<IAppliance>(_appliances.FirstOrDefault(a => a.IsResidualCurrentCircuitBreaker));

        public IAppliance FindById(int id) => _appliances.FirstOrDefault(appliance => appliance.Id == id);

        public IAppliance FindFirstByType(ApplianceType type) => _appliances.FirstOrDefault(appliance => appliance.ApplianceType == type);

        /// <summary>
        /// ids is enumerated once per cached appliance, so a lazy sequence is re-run each time. The
        /// result follows the cached Order, not the order of ids.
        /// </summary>
        public IEnumerable<IAppliance> FindByIds(IEnumerable<int> ids) => _appliances.Where(appliance => ids.Contains(appliance.Id));
    }
}
