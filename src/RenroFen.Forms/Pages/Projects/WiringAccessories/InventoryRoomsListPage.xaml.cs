/*
 * A Xamarin.Forms page typed to InventoryRoomsListViewModel through BasePage, with its XAML
 * compiled at build time.
 */
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InventoryRoomsListPage : BasePage<InventoryRoomsListViewModel>
	{
		public InventoryRoomsListPage()
		{
			// Builds the controls declared in this page's XAML; they don't exist before this call.
			InitializeComponent();
		}
	}
}
