/*
 * Pairs a busbar catalog product with an integer currency number for binding. Both setters notify
 * the view only when the value actually changes.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class BusbarItemViewModel : MvxViewModel
    {
        private IProduct _busbarProduct;
        private int _currencyNumber;

        public IProduct BusbarProduct
        {
            get { return _busbarProduct; }
            set { SetProperty(ref _busbarProduct, value); }
        }

        public int CurrencyNumber
        {
            get { return _currencyNumber; }
            set { SetProperty(ref _currencyNumber, value); }
        }
    }
}
