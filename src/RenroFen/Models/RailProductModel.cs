
/*
 * Wraps an IRailProduct for MVVM binding. The constructor waits on a repository lookup to load the
 * product by id. RailPosition and RailProduct raise change notifications, while the other members
 * read through to the product.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

using MvvmCross.ViewModels;
using RenroFen.ViewModels;

namespace RenroFen.Models
{
    public class RailProductModel : MvxNotifyPropertyChanged
    {
        private IRailProduct _railProduct;

        public RailProductModel(IRailProduct railProduct, IProductRepository productRepository)
        {
            _railProduct = railProduct;
            // Reads the id through the RailProduct property, which returns the same instance, and
            // waits on the async lookup.
            _railProduct.Product = productRepository.FindByIdAsync(RailProduct.IdProduct).Result;
        }

        public IProduct Product
        {
            get => _railProduct.Product;
            set => _railProduct.Product = value;
        }
        
        public decimal RailPosition
        {
            get => _railProduct.RailPosition;
            set
            {
                _railProduct.RailPosition = value;
                RaisePropertyChanged(() => RailPosition);
            }
        }

        public ProductElectricalBehaviorType ElectricalBehavior => _railProduct.Product.ElectricalBehavior;

        /// <summary>
        /// Returns empty text when either the rail product or its product is missing.
        /// </summary>
        public string Reference => RailProduct == null || RailProduct.Product == null
            ? string.Empty
            : RailProduct.Product.Reference;
        /// <summary>
        /// Return Caliber of the product without unit
        /// </summary>
        public decimal? Caliber
        {
            get => Product.Caliber;
            // Assignments are ignored; the value always comes from Product.
            set { }
        }
        public string CaliberWithUnit => Product.CaliberWithUnit;

        public IRailProduct RailProduct
        {
            get => _railProduct;
            set
            {
                _railProduct = value;
                RaisePropertyChanged(() => RailProduct);
            }
        }
    }
}
