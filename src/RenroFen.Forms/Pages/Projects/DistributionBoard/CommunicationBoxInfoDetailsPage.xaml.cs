/*
 * Code-behind for a compiled XAML page, bound by its BasePage type argument to
 * CommunicationBoxInfoDetailsViewModel.
 */
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationBoxInfoDetailsPage : BasePage<CommunicationBoxInfoDetailsViewModel>
    {
        public CommunicationBoxInfoDetailsPage()
        {
            // Builds the controls declared in the XAML; they do not exist before this call.
            InitializeComponent();
        }
    }
}
