/*
 * Code-behind for a build-time-compiled XAML page, bound through its generic base to the inventory
 * rooms textures view model.
 */
using RenroFen.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryRoomsTexturesPage : BasePage<ViewModels.Projects.WiringAccessories.InventoryRoomsTexturesViewModel>
    {
        public InventoryRoomsTexturesPage()
        {
            // Builds the controls declared in the XAML; named elements are null until this call
            // has run.
            InitializeComponent();
		}
    }
}
