/*
 * Check-image item for a mechanism option, adding a notifying Size and the linked mechanism
 * function.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.ViewModels.Items
{
    public class MechanismOptionsItemViewModel : GenericCheckImageDetailItemViewModel
    {
        private int _size;
        public int Size
        {
            get => _size;
            set => SetProperty(ref _size, value);
        }

        /// <summary>
        /// A plain auto-property, so reassigning it does not notify.
        /// </summary>
        public IWiringAccessoriesItemMechanismFunction WiringAccessoriesItemMechanismFunction { get; set; }
    }
}
