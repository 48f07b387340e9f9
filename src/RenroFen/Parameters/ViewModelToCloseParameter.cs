/*
 * Carries only a view model reference, named as the one to close.
 */
using MvvmCross.ViewModels;

namespace RenroFen.Parameters
{
    public class ViewModelToCloseParameter
    {
        public MvxViewModel ViewModel { get; set; }
    }
}
