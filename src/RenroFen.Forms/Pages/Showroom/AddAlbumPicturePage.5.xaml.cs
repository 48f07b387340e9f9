using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAlbumPicturePage : BasePage<AddAlbumPictureViewModel>
    {

    }
}
