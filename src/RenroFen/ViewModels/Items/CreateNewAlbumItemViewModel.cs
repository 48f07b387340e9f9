/*
 * Notifying item with no members of its own; only its type tells it apart.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class CreateNewAlbumItemViewModel : MvxNotifyPropertyChanged
    {
    }
}
