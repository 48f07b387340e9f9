/*
 * Keeps a label, a count and the count's bounds for one row, and reports count changes in two
 * ways: PropertyChanged for bound views and a GenericQuantityItemQuantityChangedMessage on the
 * messenger for other listeners. Setting Quantity sends both. SetQuantitySilently only notifies
 * bound views, so the count can be updated without any messenger subscriber hearing of it.
 */
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Messages;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Row with a label and a count. Each change of Quantity is published through the messenger
    /// with the previous and the new count; SetQuantitySilently changes it without a message.
    /// </summary>
    public class GenericQuantityItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Upper bound that a new row starts with; MinimumQuantity starts at 0.
        /// </summary>
        public const int ConstantDefaultMaximumQuantity = 99;

        private readonly IMvxMessenger _messenger;
        private string _label;
        private int _quantity;
        private int _minimumQuantity;
        private int _maximumQuantity = ConstantDefaultMaximumQuantity;
        private bool _isInformationVisible;

        public GenericQuantityItemViewModel(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public string Label
        {
            get => _label;
            set => this.SetProperty(ref _label, value);
        }

        public int Quantity
        {
            get => _quantity;
            set
            {
                // Read before SetProperty overwrites the field. Setting 2 to 5 publishes
                // PreviousQuantity 2 and CurrentQuantity 5. Setting 5 again publishes nothing,
                // because SetProperty returns false.
                var previousQuantity = _quantity;
                if (this.SetProperty(ref _quantity, value))
                {
                    // When no messenger was given, bound views still see the change but no message
                    // is sent.
                    _messenger?.Publish(new GenericQuantityItemQuantityChangedMessage(this)
                    {
                        PreviousQuantity = previousQuantity,
                        CurrentQuantity = value
                    });
                }
            }
        }

        public int MinimumQuantity
        {
            get => _minimumQuantity;
            set => this.SetProperty(ref _minimumQuantity, value);
        }

        public int MaximumQuantity
        {
            get => _maximumQuantity;
            set => this.SetProperty(ref _maximumQuantity, value);
        }

        public bool IsInformationVisible
        {
            get => _isInformationVisible;
            set => this.SetProperty(ref _isInformationVisible, value);
        }

        /// <summary>
        /// Raises PropertyChanged even when the count is unchanged, and never publishes a message.
        /// </summary>
        public void SetQuantitySilently(int quantity)
        {
            _quantity = quantity;
            RaisePropertyChanged(nameof(Quantity));
        }
    }
}
