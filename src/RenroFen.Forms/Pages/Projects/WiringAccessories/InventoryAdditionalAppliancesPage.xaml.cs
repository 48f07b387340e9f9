/*
 * Code-behind pairing a XAML page with InventoryAdditionalAppliancesViewModel via BasePage's type
 * argument; the XamlCompilation attribute compiles its XAML at build time.
 */
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryAdditionalAppliancesPage : BasePage<InventoryAdditionalAppliancesViewModel>
    {
        public InventoryAdditionalAppliancesPage()
        {
            // Builds the compiled XAML layout.
            InitializeComponent();
        }
    }
}
