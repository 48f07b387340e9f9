/*
 * Bindable card for one consumer unit product: its id, image source, name, description and a price
 * already held as display text rather than a number. Each setter uses SetProperty, so views
 * refresh only on an actual change.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class ConsumerUnitItemViewModel : MvxNotifyPropertyChanged
    {
        private int _idProduct;
        public int IdProduct
        {
            get => _idProduct;
            set => SetProperty(ref _idProduct, value);
        }

        private string _imageSource;
        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private string _description;
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        private string _price;
        public string Price
        {
            get => _price;
            set => SetProperty(ref _price, value);
        }
    }
}
