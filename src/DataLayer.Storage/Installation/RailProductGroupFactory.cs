/*
 * Builds rail product groups in memory without writing to storage. The paths through CreateNew
 * wrap a single product in one RailProduct inside a new group, falling back to the repository's
 * empty spacing product when no product is given. The async methods return tasks that are already
 * completed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Catalog;

namespace DataLayer.Storage.Installation
{
    public class RailProductGroupFactory : IRailProductGroupFactory
    {
        #region Fields

        private readonly IProductRepository _productRepository;

        #endregion


        #region Constructors

        public RailProductGroupFactory(IProductRepository productRepository)
        {
            _productRepository = productRepository;
        }

        #endregion


        #region IDataObjectFactory implementation

        /// <summary>
        /// Returns a group with Id 1 and RailProducts left null, because this path does not go
        /// through CreateNew.
        /// </summary>
        public Task<IRailProductGroup> CreateNewAsync()
        {
            return Task.FromResult<IRailProductGroup>(new RailProductGroup
            {
                Id = 1
            });
        }

        #endregion

        #region IRailProductGroupFactory implementation

        public Task<IRailProductGroup> CreateNewAsync(IProduct product)
        {
            // The group gets Id 1; a null product still yields a spacing-product group, since
            // CreateNew substitutes it.
            return Task.FromResult<IRailProductGroup>(CreateNew(product, 1));
        }

        public IRailProductGroup GetEmptySpacingRailProductGroup()
        {
            // Uses CreateNew's defaults, so the group has Id 0 and holds the spacing product.
            return CreateNew();
        }

        #endregion

        #region Methods

        private IRailProductGroup CreateNew(IProduct product = null, int id = 0)
        {
            // Product.
            product = product ?? _productRepository.GetEmptySpacingProduct();

            // RailProduct.
            IRailProduct railProduct = new RailProduct
            {
                Product = product
            };

            // RailProducts.
            List<IRailProduct> railProducts = new List<IRailProduct>
            {
                railProduct
            };

            // RailProductGroup.
            return new RailProductGroup
            {
                Id = id,
                RailProducts = railProducts
            };
        }

        #endregion
    }
}
