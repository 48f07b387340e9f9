/*
 * Pairs a view model reference with the product list tab type for a search.
 */
using MvvmCross.ViewModels;
using RenroFen.Utils;

namespace RenroFen.Parameters
{
    public class ProjectProductSearchParameter
    {
        public MvxViewModel ViewModel { get; set; }

        public ProjectProductListTabType TabType { get; set; }
    }
}
