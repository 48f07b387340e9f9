/*
 * Wraps each data-layer rail product in a new RailProductModel and gives every model the one
 * product repository injected into this factory; the input is not null-checked.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.Models.Factory
{
    public class RailProductModelFactory : IModelFactory<RailProductModel, IRailProduct>
    {
        private readonly IProductRepository _productRepository;

        public RailProductModelFactory(IProductRepository productRepository)
        {
            _productRepository = productRepository;
        }

        public RailProductModel CreateInstance(IRailProduct dataLayerInstance)
        {
            return new RailProductModel(dataLayerInstance, _productRepository);
        }
    }
}
