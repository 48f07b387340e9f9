/*
 * A XAML-compiled page typed by BasePage to CopyAlbumPicturesViewModel, doing nothing beyond
 * loading its markup.
 */
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyAlbumPicturesPage : BasePage<CopyAlbumPicturesViewModel>
    {
        public CopyAlbumPicturesPage()
        {
            // Builds the controls declared in the XAML; fields generated from that markup stay
            // null until this runs.
            InitializeComponent();
        }
    }
}
