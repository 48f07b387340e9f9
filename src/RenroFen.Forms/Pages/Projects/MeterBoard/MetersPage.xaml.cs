/*
 * Page based on BasePage typed on MetersViewModel, whose XAML is compiled at build time.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Projects.MeterBoard;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MetersPage : BasePage<MetersViewModel>
    {
        public MetersPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
