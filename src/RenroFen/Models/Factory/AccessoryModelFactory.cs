/*
 * Builds an AccessoryModel for each data-layer accessory, passing along the product repository
 * injected once at construction, so every model this factory creates gets that same repository.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.Models.Factory
{
    public class AccessoryModelFactory : IModelFactory<AccessoryModel, IAccessory>
    {
        private readonly IProductRepository _productRepository;
        public AccessoryModelFactory(IProductRepository productRepository)
        {
            _productRepository = productRepository;
        }

        public AccessoryModel CreateInstance(IAccessory accessory)
        {
            return new AccessoryModel(accessory, _productRepository);
        }
    }
}
