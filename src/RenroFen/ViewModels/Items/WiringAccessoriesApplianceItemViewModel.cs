using MvvmCross.Plugin.Messenger;

namespace RenroFen.ViewModels.Items
{
    public class WiringAccessoriesApplianceItemViewModel : ApplianceItemViewModel
    {
        /// <summary>
        /// The messenger is only passed on to the base class.
        /// </summary>
        public WiringAccessoriesApplianceItemViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }

        /// <summary>
        /// Gets or sets the id of the wiring accessories item linked to the current appliance.
        /// </summary>
        public int IdWiringAccessoriesItem { get; set; }
    }
}
