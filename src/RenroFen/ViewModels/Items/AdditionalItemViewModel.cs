/*
 * Appliance quantity item that also holds two IWiringAccessoriesItem references, its own and a
 * parent one. The messenger is only passed through to the base constructor.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.Plugin.Messenger;

namespace RenroFen.ViewModels.Items
{
    public class AdditionalItemViewModel : ApplianceItemViewModel
    {
        public AdditionalItemViewModel(IMvxMessenger messenger)
            : base(messenger)
        {
        }

        public IWiringAccessoriesItem WiringAccessoriesItem { get; set; }

        public IWiringAccessoriesItem ParentWiringAccessoriesItem { get; set; }
    }
}
