/*
 * Selectable row for one trunking product, or for the "none" choice when the product is null. It
 * builds a label from the mounting type, the module count and the column count, and it hides the
 * navigation arrow for the none choice. The module count is computed once, at construction.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Catalog;
using Message.Portable.Resources;
using MvvmCross.ViewModels;
using System.Linq.Expressions;

namespace RenroFen.ViewModels.Items
{
    public class HouseholdTrunkingItemViewModel : MvxViewModel
    {
        private readonly IProduct _product;

        public HouseholdTrunkingItemViewModel(IProduct product, bool isSelected)
        {
            _product = product;
            // Assigning through the property raises PropertyChanged during construction.
            IsSelected = isSelected;

            // Computed once via the static Product helper and never refreshed, so later changes to
            // the product are not reflected in the label.
            ComputedModulesCount = Product.ComputeTrunkingNumberModule(_product);
        }

        public string Label
        {
            get
            {
                if (IsNoneOption)
                {
                    return AppResources.HouseholdTrunkingTypeNone;
                }

                // Any mounting type other than Surface is labelled as flush.
                var trunkingMountingType = _product.TrunkingMountingType == TrunkingMountingType.Surface ? AppResources.HouseholdTrunkingTypeSurface : AppResources.HouseholdTrunkingTypeFlush;
                var modulesCount = ComputedModulesCount;
                var columnCount = _product.NumberColumn;
                var columnSuffix = AppResources.HouseholdTrunkingItemColumnPlural;

                // A single column gives "Surface 13". Otherwise the column count is added, for
                // example "Surface 13 - 2" followed by the plural column text.
                if (_product.NumberColumn == 1)
                {
                    return $"{trunkingMountingType} {modulesCount}";
                }

                return $"{trunkingMountingType} {modulesCount} - {columnCount} {columnSuffix}";
            }
        }

        private bool _isSelected;
        public bool IsSelected 
        { 
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// A null product represents the "none" option, which is why Label and IsArrowVisible test
        /// it.
        /// </summary>
        public bool IsNoneOption => _product == null; 

        public IProduct HouseholdTrunking => _product; 

        public bool IsArrowVisible => !IsNoneOption; 

        public int ComputedModulesCount { get; private set; }
    }
}
