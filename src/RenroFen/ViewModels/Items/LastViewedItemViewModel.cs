/*
 * Simple item with a reference and a description; neither property raises change notifications.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class LastViewedItemViewModel : MvxNotifyPropertyChanged
    {
        public string Reference { get; set; }
        public string Description { get; set; }
    }
}
