/*
 * Bindable complement row exposing a product's reference, search label and order, plus a user
 * quantity with bounds of 0 and 99.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class ComplementItemViewModel : MvxViewModel
    {
        private const int ConstantMaximumQuantity = 99;
        private const int ConstantMinimumQuantity = 0;
        private IProduct _product;
        private int _quantity;

        public IProduct Product
        {
            get => _product;
            set
            {
                SetProperty(ref _product, value);
                // Order is derived from the product, and its notification is raised even when
                // SetProperty found no change.
                RaisePropertyChanged(() => Order);
            }
        }

        /// <summary>
        /// Label, Description and Order dereference Product directly, so a product must be set
        /// before the view reads them.
        /// </summary>
        public string Label => Product.Reference;

        public string Description => Product.SearchLabel;

        public int Order => Product.Order;

        public int Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        public int MinimumQuantity => ConstantMinimumQuantity;

        public int MaximumQuantity => ConstantMaximumQuantity;
    }
}
