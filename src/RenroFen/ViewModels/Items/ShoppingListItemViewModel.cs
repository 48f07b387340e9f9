/*
 * Holds one shopping list product line as a bindable view model: reference, description, quantity,
 * prices, image and state flags, each setter going through SetProperty so bound views refresh.
 * IsSelected is gated by editability, so a product reads as unselected while it is not editable,
 * whatever its stored flag says.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class is used to store shopping cart items.
    /// </summary>

    public class ShoppingListItemViewModel : MvxNotifyPropertyChanged
    {
        private bool _isEnabled = true;
        private bool _isEditable = true;

        private string _reference;

        private string _description;

        /// <summary>
        /// These bounds are only exposed read-only through MinimumQuantity and MaximumQuantity; the
        /// Quantity setter does not clamp to them.
        /// </summary>
        private const int ConstantMaximumQuantity = 99;

        private const int ConstantMinimumQuantity = 1;

        private int _quantity;

        private int _id;

        private decimal _totalPrice;

        private string _totalPriceValue;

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
            set
            {
                SetProperty(ref _quantity, value);
                // IsQuantitySet is derived from Quantity and has no setter, so its change is
                // raised here; setting Quantity from 0 to 3 flips it to true.
                RaisePropertyChanged(() => IsQuantitySet);
            }
        }

        public int MinimumQuantity => ConstantMinimumQuantity;

        public int MaximumQuantity => ConstantMaximumQuantity;

        public bool IsQuantitySet => Quantity != 0;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public decimal TotalPrice
        {
            get => _totalPrice;
            set => SetProperty(ref _totalPrice, value);
        }

        public string TotalPriceValue
        {
            get => _totalPriceValue;
            set => SetProperty(ref _totalPriceValue, value);
        }

        private string _imageUrl;

        public string ImageUrl
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }

        private bool _isSelected;

        public bool IsSelected
        {
            // With _isSelected true and _isEditable false this returns false, so the counts and
            // checkbox states that the project shopping list items compute from IsSelected skip
            // non-editable products.
            get => _isSelected && _isEditable;
            set => SetProperty(ref _isSelected, value);
        }

        private bool _isObsolete;

        public bool IsObsolete
        {
            get => _isObsolete;
            set => SetProperty(ref _isObsolete, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                SetProperty(ref _isEditable, value);
                // IsSelected depends on _isEditable, so bound views are told to re-read it
                // whenever editability changes.
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
