/*
 * Loads multi-column enclosure product rows and, after the base load, links each row to its
 * product and its sub enclosure family range. FindByIdProduct then searches those rows by product
 * id.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class MultiColumnEnclosureProductRepository : SyncReadOnlyRepository<MultiColumnEnclosureProduct, IMultiColumnEnclosureProduct>, IMultiColumnEnclosureProductRepository
    {
        private readonly IProductRepository _productRepository;
        private readonly ISubEnclosureFamilyRangeRepository _subEnclosureFamilyRangeRepository;

        public MultiColumnEnclosureProductRepository(IProductRepository productRepository, ISubEnclosureFamilyRangeRepository subEnclosureFamilyRangeRepository)
        {
            _productRepository = productRepository;
            _subEnclosureFamilyRangeRepository = subEnclosureFamilyRangeRepository;
        }

        public override async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            await base.InitializeAsync(connection);

            // Both links are looked up once here rather than on each access, so the product and
            // sub enclosure family range repositories must be initialized before this one for the
            // objects to be found.
            foreach (var product in Values)
            {
                product.Product = _productRepository.FindById(product.IdProduct);
                product.SubEnclosureFamilyRange = _subEnclosureFamilyRangeRepository.FindById(product.IdSubEnclosureFamilyRange);
            }
        }

        public IMultiColumnEnclosureProduct FindByIdProduct(int idProduct)
        {
            // Returns the first row for the product, or null.
            return Values.FirstOrDefault(product => product.IdProduct == idProduct);
        }
    }
}
