/*
 * Describes one search result type as a text label with a selected flag and an IsProduct flag.
 * Each property notifies bound views through SetProperty, which raises an event only when the new
 * value differs from the stored one.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// View model for a search result type.
    /// </summary>
    public class ProductSearchResultTypeViewModel : MvxNotifyPropertyChanged
    {
        private string _text;
        private bool _isSelected;
        private bool _isProduct;

        public string Text
        {
            get => _text;

            set => SetProperty(ref _text, value);
        }

        public bool IsSelected
        {
            get => _isSelected;

            set => SetProperty(ref _isSelected, value);
        }

        public bool IsProduct
        {
            get => _isProduct;

            set => SetProperty(ref _isProduct, value);
        }
    }
}
