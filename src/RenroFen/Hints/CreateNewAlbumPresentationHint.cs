/*
 * Presentation hint that carries a view model and a flag telling whether it comes from creating an
 * album.
 */
using MvvmCross.ViewModels;

namespace RenroFen.Hints
{
    public class CreateNewAlbumPresentationHint : MvxPresentationHint
    {
        public bool IsFromCreatingAlbum { get; set; }

        public MvxViewModel ViewModel { get; set; }
    }
}
