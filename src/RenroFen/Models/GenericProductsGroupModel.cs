/*
 * Observable collection of notifying view models with a name set in the constructor. The given
 * items are copied into the new collection.
 */
using System.Collections.ObjectModel;
using MvvmCross.ViewModels;

namespace RenroFen.Models
{
    public class GenericProductsGroupModel : ObservableCollection<MvxNotifyPropertyChanged>
    {
        public GenericProductsGroupModel(string name, ObservableCollection<MvxNotifyPropertyChanged> products) : base(products)
        {
            Name = name;
        }

        public string Name { get; private set; }
		
    }
}
