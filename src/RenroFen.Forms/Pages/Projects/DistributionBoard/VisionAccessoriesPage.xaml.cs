/*
 * Code-behind for a compiled XAML page whose base class is parameterized with
 * VisionAccessoriesViewModel.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionAccessoriesPage : BasePage<VisionAccessoriesViewModel>
    {
        public VisionAccessoriesPage()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
