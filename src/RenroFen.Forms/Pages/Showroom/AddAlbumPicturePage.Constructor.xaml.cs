/*
 * Declares a XAML-compiled page typed to AddAlbumPictureViewModel through BasePage, whose
 * constructor only loads its markup.
 */
using FluentValidation.Results;
using MvvmCross;
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAlbumPicturePage :
        BasePage<AddAlbumPictureViewModel>
    {
        public AddAlbumPicturePage()
        {
            // Must run first, since named XAML controls are unset until it builds the page.
            InitializeComponent();
        }
    }
}
