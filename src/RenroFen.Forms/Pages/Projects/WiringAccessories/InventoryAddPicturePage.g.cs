#pragma warning disable 1591

namespace RenroFen.Forms.Pages.Projects.WiringAccessories {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InventoryAddPicturePage : RenroFen.Forms.Pages.BasePage<global::RenroFen.ViewModels.Projects.WiringAccessories.InventoryAddPictureViewModel> {
        
        public InventoryAddPicturePage() {
            this.InitializeComponent();
        }
    }
}
