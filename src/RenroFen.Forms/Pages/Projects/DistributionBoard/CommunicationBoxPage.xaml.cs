/*
 * Code-behind for a Xamarin.Forms page whose base type is BasePage over CommunicationBoxViewModel,
 * with its XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.Forms.Helpers;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationBoxPage : BasePage<CommunicationBoxViewModel>
    {
        public CommunicationBoxPage()
        {
            // Builds the controls declared in the page's XAML, so they are not available before
            // this call.
            InitializeComponent();
        }
    }
}
