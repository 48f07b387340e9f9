/*
 * Pairs a view model reference with the product list tab to add to.
 */
using MvvmCross.ViewModels;
using RenroFen.Utils;

namespace RenroFen.Parameters
{
    public class AddProductToProjectParameter
    {
        public MvxViewModel ViewModel { get; set; }

        public ProjectProductListTabType TabType { get; set; }
    }
}
