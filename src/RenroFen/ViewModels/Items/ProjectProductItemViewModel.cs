/*
 * Holds one product line of a project: reference, description, id, quantity with its minimum and
 * maximum, the total price as both a decimal and a display string, an image URL, and whether the
 * product was added manually. Every property notifies through SetProperty, but none is derived
 * from another. Quantity is not clamped to its bounds, and TotalPrice and TotalPriceValue are
 * stored separately, so the code that fills the item must keep them consistent.
 */
namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    public class ProjectProductItemViewModel : MvxNotifyPropertyChanged
    {
        private string _reference;
        private string _description;
        private int _id;
        private int _quantity;
        private int _minimumQuantity;
        private int _maximumQuantity;
        private decimal _totalPrice;
        private string _totalPriceValue;
        private string _imageUrl;
        private bool _isManuallyAddedProduct;

        public string Reference
        {
            get => _reference;

            set => SetProperty(ref _reference, value);
        }

        public string Description
        {
            get => _description;

            set => SetProperty(ref _description, value);
        }

        public int Quantity
        {
            get => _quantity;

            set => SetProperty(ref _quantity, value);
        }

        public int MinimumQuantity
        {
            get => _minimumQuantity;

            set => SetProperty(ref _minimumQuantity, value);
        }

        public int MaximumQuantity
        {
            get => _maximumQuantity;

            set => SetProperty(ref _maximumQuantity, value);
        }

        public int Id
        {
            get => _id;

            set => SetProperty(ref _id, value);
        }

        public bool IsManuallyAddedProduct
        {
            get => _isManuallyAddedProduct;

            set => SetProperty(ref _isManuallyAddedProduct, value);
        }

        public decimal TotalPrice
        {
            get => _totalPrice;

            set => SetProperty(ref _totalPrice, value);
        }

        /// <summary>
        /// Stored exactly as given; changing TotalPrice does not refresh this text.
        /// </summary>
        public string TotalPriceValue
        {
            get => _totalPriceValue;

            set => SetProperty(ref _totalPriceValue, value);
        }

        public string ImageUrl
        {
            get => _imageUrl;

            set => SetProperty(ref _imageUrl, value);
        }
    }
}
