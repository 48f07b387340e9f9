/*
 * Xamarin.Forms page with compiled XAML, typed through BasePage to
 * CommunicationBoxComplementsViewModel; its constructor only builds the visual tree.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationBoxComplementsPage : BasePage<CommunicationBoxComplementsViewModel>
    {
        public CommunicationBoxComplementsPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
