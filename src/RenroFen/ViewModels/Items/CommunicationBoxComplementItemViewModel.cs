/*
 * Bindable row for one complement product offered with a communication box. It carries a
 * user-picked quantity and exposes fixed bounds of 0 and 99 for the view's quantity control.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class CommunicationBoxComplementItemViewModel : MvxNotifyPropertyChanged
    {
        private const int ConstantMaximumQuantity = 99;
        private const int ConstantMinimumQuantity = 0;
        private IProduct _product;
        private int _quantity;

        public IProduct Product
        {
            get { return _product; }
            set
            {
                // Reference and Description are read from Product, so they are re-announced only
                // when the product really changed. With a null product, both read as null.
                if (SetProperty(ref _product, value))
                {
                    RaisePropertyChanged(() => Reference);
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string Reference => Product?.Reference;

        public string Description => Product?.SearchLabel;

        public int Quantity
        {
            get { return _quantity; }
            set { SetProperty(ref _quantity, value); }
        }

        public int MinimumQuantity => ConstantMinimumQuantity;

        public int MaximumQuantity => ConstantMaximumQuantity;

    }
}
