/*
 * Bindable layout entry for one product at a given position among products of the same type. It
 * carries a rule-infringement flag for highlighting, and it builds a label that names the
 * communication box, the control panel, or the row numbers an enclosure occupies.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using MvvmCross.ViewModels;
using System.Linq;
using System.Linq.Expressions;

namespace RenroFen.ViewModels.Items
{
    public class HouseholdTrunkingLayoutItemViewModel : MvxNotifyPropertyChanged
    {
        private readonly IProduct _product;
        /// <summary>
        /// Offset of the first row this enclosure occupies; Label adds 1 to it to get the row
        /// number.
        /// </summary>
        private readonly int _sameTypeOrder;

        public HouseholdTrunkingLayoutItemViewModel(IProduct product, int sameTypeOrder)
        {
            _product = product;
            _sameTypeOrder = sameTypeOrder;
        }

        public IProduct Product => _product;

        public int SameTypeOrder => _sameTypeOrder;

        private bool _isRuleInfringed;
        public bool IsRuleInfringed
        {
            get => _isRuleInfringed;
            // Notifies on every set, even when the value is unchanged.
            set
            {
                _isRuleInfringed = value;
                RaisePropertyChanged(() => IsRuleInfringed);
            }
        }

        public string Label
        {
            get
            {
                if(_product == null)
                {
                    return string.Empty;
                }

                if (_product.IsEnclosure)
                {
                    if (_product.IsCommunicationBox)
                    {
                        return AppResources.HouseholdTrunkingLayoutCommunicationBox;
                    }

                    // Lists one number per row of the enclosure, starting from the order plus 1.
                    // For example, order 2 with NumberRow 3 appends "3-4-5" to the row label.
                    return AppResources.HouseholdTrunkingLayoutItemRowLabel + string.Join(@"-", Enumerable.Range(_sameTypeOrder + 1, _product.NumberRow));
                }

                if (_product.IsControlPanel)
                {
                    return AppResources.HouseholdTrunkingLayoutControlPanel;
                }

                // Products that are neither enclosures nor control panels get an empty label.
                return string.Empty;
            }
        }
    }
}
