/*
 * Bindable search hit holding the result text, search-mode and reference flags, accessory
 * presence, and either one nullable product id or an array of ids.
 */
using Com.Braroren.MeterBoardExchange.Helper;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericSearchResultItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private System.String _searchResult;
        private System.Boolean _useFTS;
        private System.Boolean _isReference;
        /// <summary>
        /// SetProperty compares the array by reference, so changing its elements in place raises no
        /// notification; assign a new array instead.
        /// </summary>
        private System.Int32[] _productIds;
        private System.Boolean _hasAccessories;
        /// <summary>
        /// Null means no single product id is set, and this field is independent of _productIds.
        /// </summary>
        private int? _productId;

        #endregion

        #region Properties

        public int? ProductId
        {
            get => _productId;
            set => this.SetProperty(ref _productId, value);
        }

        public System.String SearchResult
        {
            get => _searchResult;
            set => this.SetProperty(ref _searchResult, value);
        }

        public System.Boolean UseFTS
        {
            get => _useFTS;
            set => this.SetProperty(ref _useFTS, value);
        }

        public System.Boolean IsReference
        {
            get => _isReference;
            set => this.SetProperty(ref _isReference, value);
        }

        public System.Int32[] ProductIds
        {
            get => _productIds;
            set => this.SetProperty(ref _productIds, value);
        }

        public System.Boolean HasAccessories
        {
            get => _hasAccessories;
            set => this.SetProperty(ref _hasAccessories, value);
        }

        #endregion
    }
}
