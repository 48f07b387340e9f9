/*
 * Row holding a collection of any bindable items; replacing Items itself raises no notification.
 */
using System.Collections.ObjectModel;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericListItemViewModel : MvxNotifyPropertyChanged
    {
        public ObservableCollection<MvxNotifyPropertyChanged> Items { get; set; }
    }
}
