/*
 * Holds one product guide family name and whether it is selected. Both properties notify bound
 * views through SetProperty only when the value changes, so a list can reflect the current
 * selection.
 */
namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Catalog;
    using MvvmCross.ViewModels;

    public class ProductGuideFamilyViewModel : MvxNotifyPropertyChanged
    {
        private string _family;
        private bool _isSelected;

        public string Family
        {
            get
            {
                return _family;
            }

            set
            {
                SetProperty(ref _family, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                SetProperty(ref _isSelected, value);
            }
        }
    }
}
