/*
 * Text-free header row; IsExtraSpace defaults to false and raises no notification.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericEmptyHeaderItemViewModel : MvxNotifyPropertyChanged
    {
        public bool IsExtraSpace { get; set; } = false;
    }
}
