/*
 * Keeps the consumer unit product rows in memory after loading them, and links each row to its
 * product, consumer unit type, main incoming device option and enclosure family through the four
 * injected repositories. InitializeAsync must run before any lookup. Until it runs, the list is
 * empty, so the lookups return null and GetAllAsync yields nothing. The links are set once, at
 * load time, so the other repositories must already hold their data when this one initializes.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Storage.Catalog
{
    public class ConsumerUnitProductRepository : IConsumerUnitProductRepository, ISqliteRepository
    {
        private readonly IProductRepository _productRepository;
        private readonly IConsumerUnitTypeRepository _consumerUnitTypeRepository;
        private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
        private readonly IEnclosureFamilyRepository _enclosureFamilyRepository;

        /// <summary>
        /// Starts empty and is replaced by a new list on each InitializeAsync. Callers that already
        /// received the old list from GetAllAsync keep that old list.
        /// </summary>
        private List<ConsumerUnitProduct> _consumerUnitProducts = new List<ConsumerUnitProduct>();

        public ConsumerUnitProductRepository(
            IProductRepository productRepository,
            IConsumerUnitTypeRepository consumerUnitTypeRepository,
            IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
            IEnclosureFamilyRepository enclosureFamilyRepository
            )
        {
            _productRepository = productRepository;
            _consumerUnitTypeRepository = consumerUnitTypeRepository;
            _mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
            _enclosureFamilyRepository = enclosureFamilyRepository;
        }

        public IConsumerUnitProduct FindByIdProduct(int idProduct)
        {
            // Returns the first row in load order whose IdProduct matches, or null. If several
            // rows share a product, only the first is ever returned.
            return _consumerUnitProducts.FirstOrDefault(item => item.IdProduct == idProduct);
        }

        public Task<IConsumerUnitProduct> FindByIdAsync(int id)
        {
            return Task.FromResult<IConsumerUnitProduct>(_consumerUnitProducts.FirstOrDefault(item => item.Id == id));
        }

        public Task<IEnumerable<IConsumerUnitProduct>> GetAllAsync()
        {
            // Returns the live list itself, wrapped in a completed task, not a copy.
            return Task.FromResult<IEnumerable<IConsumerUnitProduct>>(_consumerUnitProducts);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _consumerUnitProducts = await connection.Table<ConsumerUnitProduct>().ToListAsync();

            // Each lookup reads the other repository's data as it stands now.
            // ConsumerUnitTypeRepository.FindById searches a list that stays empty until that
            // repository's own InitializeAsync runs. If it has not run yet, ConsumerUnitType stays
            // null for every row and is never filled in later.
            foreach (var consumerUnitProduct in _consumerUnitProducts)
            {
                consumerUnitProduct.Product = _productRepository.FindById(consumerUnitProduct.IdProduct);
                consumerUnitProduct.ConsumerUnitType = _consumerUnitTypeRepository.FindById(consumerUnitProduct.IdConsumerUnitType);
                consumerUnitProduct.MainIncomingDeviceOption = _mainIncomingDeviceOptionRepository.FindById(consumerUnitProduct.IdMainIncomingDeviceOption);
                consumerUnitProduct.EnclosureFamily = _enclosureFamilyRepository.FindById(consumerUnitProduct.IdEnclosureFamily);
            }
        }
    }
}
