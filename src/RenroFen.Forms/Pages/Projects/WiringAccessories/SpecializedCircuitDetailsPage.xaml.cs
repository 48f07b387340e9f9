/*
 * Page code-behind tied by its generic base to SpecializedCircuitDetailsViewModel, with XAML
 * compiled at build time.
 */
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecializedCircuitDetailsPage : BasePage<SpecializedCircuitDetailsViewModel>
    {
        public SpecializedCircuitDetailsPage()
        {
            // Builds the controls declared in the XAML, so named elements can be used only after
            // this call.
            InitializeComponent();
        }
    }
}
