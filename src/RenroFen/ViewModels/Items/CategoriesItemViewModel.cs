/*
 * Holds a single Description, which raises no change notification.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class CategoriesItemViewModel : MvxNotifyPropertyChanged
    {
        public string Description { get; set; }
    }
}
