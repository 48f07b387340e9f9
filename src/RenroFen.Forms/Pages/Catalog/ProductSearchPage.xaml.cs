/*
 * Product search page that calls Search.SetFocus each time it appears and
 * Search.RemoveEventHandlers each time it disappears.
 */
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductSearchPage : BasePage<ProductSearchViewModel>
	{

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Called after base.OnAppearing, so the base page's appearing work finishes first.
			Search.SetFocus();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			Search.RemoveEventHandlers();
		}
	}
}
