/*
 * Quantity list item for a room that passes the messenger to its base and adds a location id and a
 * texture flag.
 */
using MvvmCross.Plugin.Messenger;

namespace RenroFen.ViewModels.Items
{
    public class RoomItemViewModel : GenericQuantityItemViewModel
    {
        public RoomItemViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }

        public int IdLocation { get; set; }

        public bool AreTexturesAppliedOnlyForVisiblePlates { get; set; }
    }
}
