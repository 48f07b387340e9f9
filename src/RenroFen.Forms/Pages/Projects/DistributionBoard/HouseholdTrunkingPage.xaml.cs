/*
 * Xamarin.Forms page with compiled XAML, typed through its BasePage base to
 * HouseholdTrunkingViewModel.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdTrunkingPage : BasePage<HouseholdTrunkingViewModel>
    {
        public HouseholdTrunkingPage()
        {
            // Builds the controls declared in the page's XAML; named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
