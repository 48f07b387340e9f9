/*
 * Wraps construction of MaterialModel behind IModelFactory. The constructor stores a product
 * repository and two accessory factories, and each CreateInstance call passes the given material
 * plus those same shared instances to a new MaterialModel.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.Models.Factory
{
    /// <summary>
    /// Builds MaterialModel instances with the accessory factories each material needs for its
    /// accessories.
    /// </summary>
    public class MaterialModelFactory : IModelFactory<MaterialModel, IMaterial>
    {
        private readonly IProductRepository _productRepository;
        private readonly IModelFactory<AccessoryModel, IAccessory> _accessoryModelFactory;
        private readonly IAccessoryFactory _accessoryFactory;

        public MaterialModelFactory(IProductRepository productRepository,
            IModelFactory<AccessoryModel, IAccessory> accessoryModelFactory,
            IAccessoryFactory accessoryFactory)
        {
            _productRepository = productRepository;
            _accessoryModelFactory = accessoryModelFactory;
            _accessoryFactory = accessoryFactory;
        }

        public MaterialModel CreateInstance(IMaterial material)
        {
            // Both factories are passed after the repository: the AccessoryModel factory first,
            // then the data layer IAccessoryFactory. The material is forwarded without a null
            // check.
            return new MaterialModel(material, _productRepository,_accessoryModelFactory, _accessoryFactory);
        }
    }
}
