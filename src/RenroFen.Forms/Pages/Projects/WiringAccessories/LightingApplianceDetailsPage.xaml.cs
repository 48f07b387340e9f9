/*
 * Xamarin.Forms page with build-time compiled XAML, typed through BasePage to
 * LightingApplianceDetailsViewModel.
 */
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightingApplianceDetailsPage : BasePage<LightingApplianceDetailsViewModel>
    {
        public LightingApplianceDetailsPage()
        {
            // Builds the XAML-declared controls, which stay null until this runs.
            InitializeComponent();
        }
    }
}
