/*
 * Code-behind for a page whose two Telerik list view tap handlers both pass the tapped item to the
 * view model's picture tap command, so either list triggers the same action.
 */
using MvvmCross;
using MvvmCross.Forms.Presenters.Attributes;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Showroom;
using TelerikXP = Telerik.XamarinForms.Primitives;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
	[MvxContentPagePresentation(WrapInNavigationPage = false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddAlbumPicturePage : BasePage<AddAlbumPictureViewModel>
	{
		private bool _albumPickerOpened, _albumSourcePickerOpened, _annotatingPageOpened;

		public AddAlbumPicturePage()
		{
			InitializeComponent();
		}

		private void TelerikListView_ItemTap(object sender, TelerikXP.ItemTapEventArgs e)
		{
			// If the view model or its command is still null, the tap is ignored rather than
			// throwing.
			ViewModel?.PictureTapCommand?.ExecuteAsync(e.DataItem);
		}

        private void TelerikListView_ItemTap2(object sender, TelerikXP.ItemTapEventArgs e)
        {
            ViewModel?.PictureTapCommand?.ExecuteAsync(e.DataItem);
        }
	}
}
