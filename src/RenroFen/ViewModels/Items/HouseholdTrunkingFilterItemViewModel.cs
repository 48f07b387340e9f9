/*
 * Radio-button row for one trunking filter product. Its text depends on the product's mounting
 * type: Track products show the reference, the height and a search label, while other products
 * show a lid summary and no search label. Selecting the row swaps the radio icon, and re-selecting
 * a row that is already selected is ignored.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using MvvmCross.ViewModels;
using System.Linq.Expressions;

namespace RenroFen.ViewModels.Items
{
    public class HouseholdTrunkingFilterItemViewModel : MvxViewModel
    {
        private readonly IProduct _filterProduct;
        private readonly TrunkingMountingType _mountingType;

        public HouseholdTrunkingFilterItemViewModel(IProduct product)
        {
            _filterProduct = product;
            // The mounting type is read from the product here, so the constructor needs a non-null
            // product.
            _mountingType = _filterProduct.TrunkingMountingType;
        }

        public IProduct FilterProduct => _filterProduct;

        public string TopLineOrLabel
        {
            get
            {
                // Track products show, for example, "REF - 40" followed by the millimetres text.
                if (IsSearchLabelDisplayed)
                {
                    return $"{_filterProduct.Reference} - {_filterProduct.Height} {AppResources.HouseholdTrunkingMillimeters}";
                }

                // Lid summary: a lid count of 2 uses the plural word and a count of 1 uses the
                // singular word. When the product is shipment optimised, ", " and the shipment
                // text are appended.
                return $"{_filterProduct.TrunkingNumberLid} {(_filterProduct.TrunkingNumberLid > 1 ? AppResources.HouseholdTrunkingLidItemPlural : AppResources.HouseholdTrunkingLidItemSingular)}{(_filterProduct.IsTrunkingShipmentOptimized ? ", " + AppResources.HouseholdTrunkingLidItemShipment : string.Empty)}";
            }
        }

        public bool IsSearchLabelDisplayed => _filterProduct?.TrunkingMountingType == TrunkingMountingType.Track;

        private bool _isSelected;
        public bool IsSelected 
        { 
            get => _isSelected; 
            set
            {
                // Setting true on an already-selected row returns early with no notifications,
                // giving radio behaviour. Every other transition stores the value and notifies.
                if(_isSelected && value)
                {
                    return;
                }

                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                RaisePropertyChanged(() => IconFilePath);
            }
        }

        public string IconFilePath
        {
            get
            {
                if (!IsSelected)
                {
                    return "res:RadioUnchecked.svg";
                }

                return "res:RadioChecked.svg";
            }
        }

        public string SearchLabel
        {
            get
            {
                // Returns null for non-Track products, which matches TopLineOrLabel showing the
                // lid summary in that case.
                if (!IsSearchLabelDisplayed)
                {
                    return null;
                }

                return _filterProduct.SearchLabel;
            }
        }
    }
}
