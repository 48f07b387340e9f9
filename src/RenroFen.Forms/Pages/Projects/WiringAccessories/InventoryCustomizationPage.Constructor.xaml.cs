/*
 * Creates the page's controls from its compiled XAML when constructed, on a base page typed with
 * the inventory customization view model.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryCustomizationPage : BasePage<RenroFen.ViewModels.Projects.WiringAccessories.InventoryCustomizationViewModel>
    {
        public InventoryCustomizationPage() : base()
        {
            // Named XAML elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
