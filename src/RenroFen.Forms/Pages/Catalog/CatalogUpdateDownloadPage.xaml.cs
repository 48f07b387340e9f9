/*
 * Defines a XAML-compiled page whose base page is typed to CatalogUpdateDownloadViewModel.
 */
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CatalogUpdateDownloadPage : BasePage<CatalogUpdateDownloadViewModel>
	{
		public CatalogUpdateDownloadPage()
		{
			// Builds the controls declared in the XAML, so they exist before any other code uses
			// them.
			InitializeComponent();
		}
	}
}
