using DataLayer.Portable.Installation.WiringAccessoriesItems;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Heating row of a room: the heater's label and its power, kept beside the room's heating item.
    /// </summary>
    public class WiringAccessoriesHeatingPowerItemViewModel : HeatingPowerItemViewModel
    {
        /// <summary>
        /// Power given to a new heater, in watts; both are values of the heating power picker.
        /// </summary>
        public const int DefaultUnderfloorPowerLevel = 1000;
        public const int DefaultConvectorPowerLevel = 1500;

        public WiringAccessoriesHeatingPowerItemViewModel(IHeatingWiringAccessoriesItem heatingItem)
        {
            HeatingWiringAccessories = heatingItem;
            IdWiringAccessoriesItem = heatingItem.IdWiringAccessoriesItem;
            Index = heatingItem.Index;
            Label = heatingItem.WiringAccessoriesItem?.Label;
            PowerLevel = (int)heatingItem.Power;
        }

        public IHeatingWiringAccessoriesItem HeatingWiringAccessories { get; }

        public int IdWiringAccessoriesItem { get; }

        public int Index { get; }
    }
}
