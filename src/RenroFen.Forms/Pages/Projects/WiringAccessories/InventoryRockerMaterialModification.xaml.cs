/*
 * A Xamarin.Forms page built from its paired XAML, which is compiled ahead of time, on a base page
 * typed by its view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryRockerMaterialModificationPage : BasePage<ViewModels.Projects.WiringAccessories.InventoryRockerMaterialModificationViewModel>
    {
        public InventoryRockerMaterialModificationPage()
        {
            // Builds the controls declared in the XAML, so code that uses named elements must come
            // after this call.
            InitializeComponent();
        }
    }
}
