/*
 * Quantity item whose MaximumQuantity is set to 25 in the constructor. The messenger goes straight
 * to the base.
 */
using MvvmCross.Plugin.Messenger;

namespace RenroFen.ViewModels.Items
{
    public class ApplianceItemViewModel : GenericQuantityItemViewModel
    {
        public const int ConstantMaximumApplianceNumber = 25;

        public ApplianceItemViewModel(IMvxMessenger messenger)
            : base(messenger)
        {
            MaximumQuantity = ConstantMaximumApplianceNumber;
        }
    }
}
