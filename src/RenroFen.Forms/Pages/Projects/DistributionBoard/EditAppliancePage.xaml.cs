/*
 * Code-behind for a compiled XAML page typed through BasePage to EditApplianceViewModel, whose
 * constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditAppliancePage : BasePage<ViewModels.Projects.DistributionBoard.EditApplianceViewModel>
    {
        public EditAppliancePage()
        {
            // Builds the controls declared in the page's XAML, so they exist before anything else
            // uses them.
            InitializeComponent();
        }
    }
}
