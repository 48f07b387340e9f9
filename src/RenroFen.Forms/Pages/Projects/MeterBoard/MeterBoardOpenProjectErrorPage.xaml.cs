/*
 * Code-behind for a page whose XAML is compiled at build time, typed through BasePage to
 * MeterBoardOpenProjectErrorViewModel.
 */
using RenroFen.ViewModels.Projects.MeterBoard;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterBoardOpenProjectErrorPage : BasePage<MeterBoardOpenProjectErrorViewModel>
    {
        public MeterBoardOpenProjectErrorPage ( )
        {
            // Loads the compiled XAML layout; without this call the page stays empty.
            InitializeComponent ( );
        }
    }
}
