/*
 * Code-behind for a Xamarin.Forms page typed to the inventory customization view model, which only
 * loads its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryCustomizationPage : BasePage<RenroFen.ViewModels.Projects.WiringAccessories.InventoryCustomizationViewModel>
    {
        public InventoryCustomizationPage()
        {
            // Builds the controls declared in the page's compiled XAML; without it the page
            // renders empty.
            InitializeComponent();
        }
    }
}
