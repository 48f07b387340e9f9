/*
 * Code-behind for a XAML-compiled page whose generic base page is typed with
 * ApplianceProductViewModel.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplianceProductPage :
        BasePage<ApplianceProductViewModel> {

        public ApplianceProductPage() {
            // Loads the compiled XAML; named controls stay unset until this call runs.
            InitializeComponent();
        }

    }
}
