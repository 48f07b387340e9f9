/*
 * Declares a XAML-compiled page typed by its base class to EditMultiOutgoingApplianceViewModel;
 * the constructor only builds the markup.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditMultiOutgoingAppliancePage : BasePage<EditMultiOutgoingApplianceViewModel>
    {
        public EditMultiOutgoingAppliancePage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
