/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time, typed through
 * BasePage with InventoryPlateOptionsViewModel.
 */
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryPlateOptionsPage : BasePage<InventoryPlateOptionsViewModel>
    {
        public InventoryPlateOptionsPage()
        {
            // Builds the elements declared in the page's XAML, which do not exist until this call
            // runs.
            InitializeComponent();
        }
    }
}
