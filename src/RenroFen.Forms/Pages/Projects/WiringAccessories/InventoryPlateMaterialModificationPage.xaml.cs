/*
 * Defines the page behind its XAML markup, using BasePage with the plate material modification
 * view model as its type argument.
 */
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.ResourceDictionaries;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryPlateMaterialModificationPage : BasePage<InventoryPlateMaterialModificationViewModel>
	{
		public InventoryPlateMaterialModificationPage ()
		{
			// Builds the XAML-declared controls, which are compiled at build time; named elements
			// are null until this runs.
			InitializeComponent ();
		}
	}
}
