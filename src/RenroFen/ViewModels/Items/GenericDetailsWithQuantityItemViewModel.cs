/*
 * Details row that adds a bindable integer Quantity, starting at zero, to the five-label layout of
 * its base class.
 */
using MvvmCross.ViewModels;
using RenroFen.Models.MeterBoard;

namespace RenroFen.ViewModels.Items
{
    public class GenericDetailsWithQuantityItemViewModel : GenericDetailsItemViewModel
    {
        #region Privates

        private int _quantity;

        #endregion

        #region Property

        public int Quantity
        {
            get => _quantity;
            set => this.SetProperty(ref _quantity, value);
        }

        #endregion
    }

}
