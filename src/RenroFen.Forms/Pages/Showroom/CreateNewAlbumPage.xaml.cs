/*
 * Xamarin.Forms page for CreateNewAlbumViewModel that calls SetFocus on NameEntryView whenever the
 * page appears and RemoveEventHandlers on it whenever the page disappears.
 */
using MvvmCross.Forms.Views;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNewAlbumPage : BasePage<CreateNewAlbumViewModel>
    {
        public CreateNewAlbumPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first, after the base page has done its own
            // appearing work.
            this.NameEntryView.SetFocus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs after the base call, on every disappearance.
            this.NameEntryView.RemoveEventHandlers();
        }
    }
}
