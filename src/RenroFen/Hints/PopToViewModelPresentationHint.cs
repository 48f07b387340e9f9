/*
 * Presentation hint for popping back to a view model, carrying an id, a quantity and a product
 * list tab type along with that view model.
 */
using MvvmCross.ViewModels;
using RenroFen.ViewModels;
using RenroFen.Utils;

namespace RenroFen.Hints
{
    public class PopToViewModelPresentationHint : MvxPresentationHint
    {
        public int Id { get; set; }

        public int Quantity { get; set; }

        public MvxViewModel ViewModel { get; set; }

        public ProjectProductListTabType TabType { get; set; } 
    }
}
