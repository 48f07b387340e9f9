/*
 * Caches every SurgeProtectionProduct row in memory and, during InitializeAsync, resolves each
 * row's Product and SurgeProtection through the injected repositories. SurgeProtectionRepository
 * must be initialized first, because its list starts empty and every SurgeProtection link would
 * otherwise be null. Later lookups answer only from the cache: by id, by an id pair, by exact
 * configuration with a fuse preference, or as a quantity-expanded product list gathered across all
 * equivalent surge protections.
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
    public class SurgeProtectionProductRepository : ISqliteRepository<ISurgeProtectionProduct>, ISurgeProtectionProductRepository
    {
        #region Fields

        /// <summary>
        /// Starts empty and is replaced by InitializeAsync. The items are SurgeProtectionProduct
        /// instances whose navigation properties are already resolved.
        /// </summary>
        private IEnumerable<ISurgeProtectionProduct> _listItems = new List<ISurgeProtectionProduct>();

        /// <summary>
        /// Used only during InitializeAsync to resolve each row's Product.
        /// </summary>
        private readonly IProductRepository _productRepository;

        /// <summary>
        /// Resolves each row's SurgeProtection during InitializeAsync, and supplies the equivalence
        /// lookup that FindProducts(ISurgeProtection) relies on.
        /// </summary>
        private readonly ISurgeProtectionRepository _surgeProtectionRepository;

        #endregion


        #region Constructors

        public SurgeProtectionProductRepository(IProductRepository productRepository, ISurgeProtectionRepository surgeProtectionRepository)
        {
            // Dependency injection
            _productRepository = productRepository;
            _surgeProtectionRepository = surgeProtectionRepository;
        }

        #endregion

        #region Methods

        public ISurgeProtectionProduct FindById(int id)
        {
            return _listItems.FirstOrDefault(item => item.Id == id);
        }

        public async Task<ISurgeProtectionProduct> FindByIdAsync(int id)
        {
            return await Task.FromResult(FindById(id));
        }

        public async Task<IEnumerable<ISurgeProtectionProduct>> GetAllAsync()
        {
            return await Task.FromResult(_listItems);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Rows are loaded unordered, so every lookup that takes the first match depends on the
            // order in which the table returns them.
            var listItems = await connection.Table<SurgeProtectionProduct>().ToListAsync();

            foreach (var item in listItems)
            {
                // Links are resolved once, at this point. Later changes inside the other
                // repositories are not seen by these items.
                item.Product = _productRepository.FindById(item.IdProduct);
                item.SurgeProtection = _surgeProtectionRepository.FindById(item.IdSurgeProtection);
            }

            // The field is assigned only after every row has been linked, so readers never see
            // half-resolved items.
            _listItems = listItems;
        }
        #endregion

        #region ISurgeProtectionProductRepository Methods

        /// <summary>
        /// Returns the first row that matches both ids, or null. Any later duplicate of the same
        /// pair is ignored.
        /// </summary>
        public ISurgeProtectionProduct FindSurgeProtectionProduct(int idSurgeProtection, int idProduct)
        {
            return _listItems.FirstOrDefault(spp => spp.IdSurgeProtection == idSurgeProtection && spp.IdProduct == idProduct);
        }

        #endregion ISurgeProtectionProductRepository Methods

        /// <summary>
        /// Concatenates the quantity-expanded product lists of every stored surge protection that
        /// is equivalent to the argument, in the order FindEquivalentSurgeProtections returns them.
        /// For example, two equivalent records, one with a product of Quantity 2 and one with a
        /// product of Quantity 1, yield three entries. No equivalents yields an empty list.
        /// </summary>
        public IList<IProduct> FindProducts(ISurgeProtection surgeProtection)
        {
            var products = new List<IProduct>();

            var equivalentSurgeProtections = _surgeProtectionRepository.FindEquivalentSurgeProtections(surgeProtection);

            if (equivalentSurgeProtections.Any())
            {
                foreach (var equivalentSurgeProtection in equivalentSurgeProtections)
                {
                    // The cast gives access to the concrete Id for the id-based overload. It
                    // relies on the equivalents being the SurgeProtection instances that
                    // SurgeProtectionRepository stores.
                    var equivalentSurgeProtectionDb = (SurgeProtection)equivalentSurgeProtection;
                    var productsFound = FindProducts(equivalentSurgeProtectionDb.Id);

                    if (productsFound != null && productsFound.Any())
                    {
                        products.AddRange(productsFound);
                    }
                }
            }
            return products;
        }

        /// <summary>
        /// Repeats each matching row's Product reference Quantity times. A row with Quantity 3
        /// therefore contributes the same object three times, and an unresolved Product contributes
        /// null entries. An unknown id yields an empty list.
        /// </summary>
        public IList<IProduct> FindProducts(int idSurgeProtection)
        {
            var listSurgeProtectionProducts = _listItems.Where(item => item.IdSurgeProtection == idSurgeProtection).ToList();

            var products = new List<IProduct>();
            foreach (var surgeProtectionProduct in listSurgeProtectionProducts)
            {
                for (int i = 0; i < surgeProtectionProduct.Quantity; i++)
                {
                    products.Add(surgeProtectionProduct.Product);
                }
            }
            return products;
        }

        public ISurgeProtectionProduct FindSurgeProtectionProduct(PowerNetworkType powerNetworkType, PowerLineType powerLineType, bool hasLightningProtectionSystem, bool hasSurgeProtectionUpstream, bool isEconomicalSolutionPreferred)
        {
            // The ordering key is 0 when the product's HasFuse equals this flag, and 1 otherwise;
            // the first row after ordering wins. If economical is preferred, the flag is false, so
            // fuseless products come first. If standard is preferred, fused products come first.
            // OrderBy is stable, so ties keep load order.
            var isStandardPriceSolutionPreferred = !isEconomicalSolutionPreferred;

            // Each non-nullable argument is compared with a nullable stored criterion, so a stored
            // null never matches. Only rows matching all four criteria are candidates; when none
            // match, the method returns null.
            return _listItems.Where(item =>
                item.SurgeProtection.PowerNetworkType == powerNetworkType &&
                item.SurgeProtection.PowerLineType == powerLineType &&
                item.SurgeProtection.HasLightningProtectionSystem == hasLightningProtectionSystem &&
                item.SurgeProtection.HasSurgeProtectionUpstream == hasSurgeProtectionUpstream
                ).OrderBy(item => item.Product.HasFuse != isStandardPriceSolutionPreferred ? 1 : 0).FirstOrDefault();
        }
    }
}
