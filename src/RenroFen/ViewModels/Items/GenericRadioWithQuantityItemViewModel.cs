/*
 * Radio row that adds a second label and a quantity with lower and upper bounds, all bindable.
 */
using Com.Braroren.MeterBoardExchange.Helper;

namespace RenroFen.ViewModels.Items
{
    public class GenericRadioWithQuantityItemViewModel : GenericRadioItemViewModel
    {
        #region Fields

        private string _secondLabel;
        private int _quantity;
        /// <summary>
        /// Bounds default to 0 and int.MaxValue. The setters neither clamp Quantity nor compare it
        /// with them, so nothing here keeps it within range.
        /// </summary>
        private int _minimumQuantity;
        private int _maximumQuantity = int.MaxValue;


        #endregion

        #region Properties

        public int Quantity
        {
            get => _quantity;
            set => this.SetProperty(ref _quantity, value);
        }

        public int MinimumQuantity
        {
            get => _minimumQuantity;
            set => this.SetProperty(ref _minimumQuantity, value);
        }

        public int MaximumQuantity
        {
            get => _maximumQuantity;
            set => this.SetProperty(ref _maximumQuantity, value);
        }

        public string SecondLabel
        {
            get => _secondLabel;
            set => this.SetProperty(ref _secondLabel, value);
        }

        #endregion
    }
}
