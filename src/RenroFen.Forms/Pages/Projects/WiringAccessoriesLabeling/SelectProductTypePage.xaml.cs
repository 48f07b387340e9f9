/*
 * Code-behind for a page typed by its generic BasePage argument to the product-type selection view
 * model, with its layout defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;

namespace RenroFen.Forms.Pages.Projects.WiringAccessoriesLabeling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProductTypePage : BasePage<ViewModels.Projects.WiringAccessoriesLabeling.SelectProductTypeViewModel>
	{
		public SelectProductTypePage ()
		{
			// Builds the controls declared in the page's XAML, which is compiled at build time
			// because of the XamlCompilation attribute.
			InitializeComponent ();
		}
    }
}
