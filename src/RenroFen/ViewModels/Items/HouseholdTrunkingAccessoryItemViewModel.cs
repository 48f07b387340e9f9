/*
 * Checkbox row for one accessory product, exposing the product's reference and search label
 * together with a selection state and its matching checkbox icon.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;
using System.Linq.Expressions;

namespace RenroFen.ViewModels.Items
{
    public class HouseholdTrunkingAccessoryItemViewModel : MvxViewModel
    {
        private readonly IProduct _accessoryProduct;

        public HouseholdTrunkingAccessoryItemViewModel(IProduct accessoryProduct)
        {
            _accessoryProduct = accessoryProduct;
        }

        public IProduct AccessoryProduct => _accessoryProduct;

        private bool _isSelected;
        public bool IsSelected
        { 
            get => _isSelected;
            // Both notifications fire on every set, even when the value is unchanged, so that the
            // derived IconFilePath is re-read alongside IsSelected.
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                RaisePropertyChanged(() => IconFilePath);
            }
        }

        public string IconFilePath
        {
            get
            {
                if (!_isSelected)
                {
                    return "res:CheckboxUnchecked.svg";
                }

                return "res:CheckboxChecked.svg";
            }
        }

        /// <summary>
        /// Reference and SearchLabel read the product on each access, so the product passed to the
        /// constructor must not be null.
        /// </summary>
        public string Reference => _accessoryProduct.Reference;

        public string SearchLabel => _accessoryProduct.SearchLabel;
    }
}
