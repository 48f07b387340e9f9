/*
 * Xamarin.Forms page code-behind that only loads its compiled XAML layout, passing
 * ComplianceReportingViewModel as BasePage's type argument.
 */
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplianceReportingPage : BasePage<ComplianceReportingViewModel>
    {
        public ComplianceReportingPage() 
        {
            // Builds the XAML-declared controls, which must exist before anything uses them.
            InitializeComponent();
        }
    }
}
