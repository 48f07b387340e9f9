/*
 * Identifies a product by its nullable id or by its reference. It also carries a view model and
 * the product list tab type.
 */
using MvvmCross.ViewModels;
using RenroFen.Utils;

namespace RenroFen.Parameters
{
    public class ValvovanProductParameter
    {
        public int? Id { get; set; }

        public string Reference { get; set; }

        public MvxViewModel ViewModel { get; set; }

        public ProjectProductListTabType TabType { get; set; }
    }
}
