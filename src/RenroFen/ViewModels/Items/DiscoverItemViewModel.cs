/*
 * Discover-list entry with a title and integer item type, without notifications.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class DiscoverItemViewModel : MvxNotifyPropertyChanged
    {
        public string Title { get; set; }

        public int ItemType { get; set; }
    }
}
