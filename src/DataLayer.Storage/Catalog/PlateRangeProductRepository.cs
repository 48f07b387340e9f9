/*
 * Keeps every plate range product row in memory and answers lookups by filtering that list.
 * InitializeAsync loads the rows from SQLite and then links each one to its plate range, product
 * and texture through the injected repositories. Those repositories must be initialized first.
 * Otherwise the plate range lookup runs over an empty list and every PlateRange stays null. Until
 * InitializeAsync runs, queries see an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class PlateRangeProductRepository : ISqliteRepository<IPlateRangeProduct>, IPlateRangeProductRepository
    {
        private readonly IPlateRangeRepository _plateRangeRepository;
        private readonly IProductRepository _productRepository;
        private readonly ITextureRepository _textureRepository;
        /// <summary>
        /// Starts as an empty list, so queries made before InitializeAsync return nothing instead
        /// of throwing.
        /// </summary>
        private IEnumerable<IPlateRangeProduct> _plateRangeProducts = new List<IPlateRangeProduct>();

        public PlateRangeProductRepository(IPlateRangeRepository plateRangeRepository, IProductRepository productRepository, ITextureRepository textureRepository)
        {
            _plateRangeRepository = plateRangeRepository;
            _productRepository = productRepository;
            _textureRepository = textureRepository;
        }

        public Task<IEnumerable<IPlateRangeProduct>> GetAllAsync()
        {
            return Task.FromResult(_plateRangeProducts);
        }

        public Task<IPlateRangeProduct> FindByIdAsync(int id)
        {
            return Task.FromResult(_plateRangeProducts.FirstOrDefault(item => item.Id == id));
        }

        public Task<IEnumerable<ITexture>> GetPlateTexturesByIdWiringAccessoryRangeAsync(int idWiringAccessoryRange)
        {
            // Rows whose plate range or wiring accessories range was not found at load time are
            // skipped. Rows with no texture are dropped, and Distinct removes repeated textures.
            var values = _plateRangeProducts.Where(plateRangeProduct => plateRangeProduct.PlateRange?.WiringAccessoriesRange?.Id == idWiringAccessoryRange).Select(plateRangeProduct => plateRangeProduct.Texture).Where(texture => texture != null).Distinct();

            // The query is deferred: filtering runs each time the caller enumerates it, over the
            // list loaded at the time of this call.
            return Task.FromResult(values);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Ordering by Id makes FindByIdAsync and every filtered result follow ascending Id.
            _plateRangeProducts = await connection.Table<PlateRangeProduct>().OrderBy(item => item.Id).ToListAsync();
            foreach (var plateRangeProduct in _plateRangeProducts)
            {
                // Each link is null when its id has no match in the other repository. Only the
                // texture filter above guards against that.
                plateRangeProduct.PlateRange = _plateRangeRepository.FindById(plateRangeProduct.IdPlateRange);
                plateRangeProduct.Product = _productRepository.FindById(plateRangeProduct.IdProduct);
                plateRangeProduct.Texture = _textureRepository.FindById(plateRangeProduct.IdTexture);
            }
        }

        public IEnumerable<IPlateRangeProduct> GetPlateRangeProductsByPlateRange(int idPlateRange)
        {
            // Matches on the stored IdPlateRange, not the resolved link, so rows whose plate range
            // was not found still match.
            return _plateRangeProducts.Where(plateRangeProduct => plateRangeProduct.IdPlateRange == idPlateRange);
        }

        public IEnumerable<IPlateRangeProduct> GetPlateRangeProductsByPlateRangeAndPlateTexture(int idPlateRange, int idPlateTexture)
        {
            return _plateRangeProducts.Where(plateRangeProduct => plateRangeProduct.IdPlateRange == idPlateRange && plateRangeProduct.IdTexture == idPlateTexture);
        }
    }
}
