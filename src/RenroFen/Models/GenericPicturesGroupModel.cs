/*
 * Observable collection of picture item view models with a name. The constructor copies the given
 * items, and only the constructor sets the name.
 */
using System.Collections.ObjectModel;
using RenroFen.ViewModels.Items;

namespace RenroFen.Models
{
    public class GenericPicturesGroupModel : ObservableCollection<GenericPictureItemViewModel>
    {
        public GenericPicturesGroupModel(string name, ObservableCollection<GenericPictureItemViewModel> pictures) : base(pictures)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
