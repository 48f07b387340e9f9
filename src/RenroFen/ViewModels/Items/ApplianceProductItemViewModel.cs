/*
 * Bindable row for choosing between a standard and a multi-outgoing product for one IAppliance.
 * Every property notifies through SetProperty, but none of them reacts to another. Changing
 * CanSelectMultiOutgoingProduct does not reset IsMultiOutgoingProductSelected, and neither text is
 * built from Appliance.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class ApplianceProductItemViewModel : MvxNotifyPropertyChanged
    {
        private IAppliance _appliance;
        private bool _canSelectMultiOutgoingProduct;
        private bool _isMultiOutgoingProductSelected;
        private string _standardProductText;
        private string _multiOutgoingProductText;

        public IAppliance Appliance
        {
            get => _appliance;
            set => SetProperty(ref _appliance, value);
        }

        /// <summary>
        /// Changing this leaves IsMultiOutgoingProductSelected as it was.
        /// </summary>
        public bool CanSelectMultiOutgoingProduct
        {
            get => _canSelectMultiOutgoingProduct;
            set => SetProperty(ref _canSelectMultiOutgoingProduct, value);
        }

        public bool IsMultiOutgoingProductSelected
        {
            get => _isMultiOutgoingProductSelected;
            set => SetProperty(ref _isMultiOutgoingProductSelected, value);
        }

        /// <summary>
        /// Both product texts are supplied by the caller and stored as given.
        /// </summary>
        public string StandardProductText
        {
            get => _standardProductText;
            set => SetProperty(ref _standardProductText, value);
        }

        public string MultiOutgoingProductText
        {
            get => _multiOutgoingProductText;
            set => SetProperty(ref _multiOutgoingProductText, value);
        }
    }
}
