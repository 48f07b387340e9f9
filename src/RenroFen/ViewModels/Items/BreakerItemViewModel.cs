using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Breaker row in product lists; adds nothing to CatalogProductItemViewModel and exists as a distinct
    /// type.
    /// </summary>
    public class BreakerItemViewModel : CatalogProductItemViewModel
    {

        public BreakerItemViewModel() : base()
        {
        }
    }
}
