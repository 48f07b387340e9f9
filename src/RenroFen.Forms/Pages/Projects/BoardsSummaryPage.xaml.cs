/*
 * Pairs a compiled XAML page with its view model type through the generic base page.
 */
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardsSummaryPage : BasePage<BoardsSummaryViewModel>
    {
        public BoardsSummaryPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
