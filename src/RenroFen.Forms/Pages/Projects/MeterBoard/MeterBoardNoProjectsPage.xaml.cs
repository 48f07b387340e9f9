/*
 * Xamarin.Forms page whose layout comes from compiled XAML, typed through BasePage to
 * MeterBoardNoProjectsViewModel.
 */
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterBoardNoProjectsPage : BasePage<ViewModels.Projects.MeterBoard.MeterBoardNoProjectsViewModel>
    {
        public MeterBoardNoProjectsPage()
        {
            // Builds the XAML-declared controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
