/*
 * Wraps an accessory record and keeps a product, looked up from the repository by the accessory's
 * product id, in step with that id. The constructor does the first lookup. Quantity and
 * IdParentProduct read and write straight through to the wrapped accessory.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.Models
{
    public class AccessoryModel
    {
        private IProduct _product;
        private readonly IAccessory _accessory;
        private readonly IProductRepository _productRepository;

        public AccessoryModel(IAccessory accessory, IProductRepository productRepository)
        {
            _productRepository = productRepository;
            _accessory = accessory;
            _product = productRepository.FindById(accessory.IdProduct);
        }

        public IProduct Product
        {
            get { return _product; }
        }

        public decimal Quantity
        {
            get { return _accessory.Quantity; }
            set { _accessory.Quantity = value; }
        }

        public int IdProduct
        {
            get { return _accessory.IdProduct; }
            set
            {
                _accessory.IdProduct = value;
                // The product is fetched again after the id changes, so Product matches IdProduct.
                // Writing IdProduct through the exposed Accessory object does not trigger this
                // lookup.
                _product = _productRepository.FindById(_accessory.IdProduct);
            }
        }

        public int IdParentProduct
        {
            get { return _accessory.IdParentProduct; }
            set { _accessory.IdParentProduct = value; }
        }

        public IAccessory Accessory
        {
            get { return _accessory; }
        }
    }
}
