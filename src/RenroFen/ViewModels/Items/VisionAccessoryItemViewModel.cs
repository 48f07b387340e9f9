using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Unlike shopping list items, an accessory may have a quantity of zero, meaning it is not
    /// used.
    /// </summary>
    public class VisionAccessoryItemViewModel : MvxNotifyPropertyChanged
    {
        private const int ConstantMaximumQuantity = 99;

        /// <summary>
        /// The minimum is 0 here, so the picker can go down to "not set", which IsQuantitySet
        /// reports as false.
        /// </summary>
        private const int ConstantMinimumQuantity = 0;

        /// <summary>
        /// Gets or sets the id of the current product.
        /// </summary>
        public int IdProduct { get; set; }

        /// <summary>
        /// Gets or sets the quantity of the current product.
        /// </summary>
        private int _quantity;
        public int Quantity
        {
            get => _quantity;
            set
            {
                // IsQuantitySet has no backing field, so it is raised after the value is stored to
                // keep bound views in step.
                SetProperty(ref _quantity, value);
                RaisePropertyChanged(() => IsQuantitySet);
            }
        }

        /// <summary>
        /// Gets the minimum quantity allowed for the current product.
        /// </summary>
        public int MinimumQuantity => ConstantMinimumQuantity;

        /// <summary>
        /// Gets the maximum quantity allowed for the current product.
        /// </summary>
        public int MaximumQuantity => ConstantMaximumQuantity;

        /// <summary>
        /// Gets a value indicating whether the quantity of the current product is set (different from 0).
        /// </summary>
        public bool IsQuantitySet => Quantity != 0;

        /// <summary>
        /// Gets or sets the reference of the current product.
        /// </summary>
        private string _reference;
        public string Reference
        {
            get => _reference;
            set => SetProperty(ref _reference, value);
        }

        /// <summary>
        /// Gets or sets the label of the current product.
        /// </summary>
        private string _label;
        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }
    }
}
