/*
 * Page code-behind whose XAML is compiled at build time; its only work is loading that markup,
 * with the view model type passed to BasePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterBoardProjectsPage : BasePage<ViewModels.Projects.MeterBoard.MeterBoardProjectsViewModel>
    {
        #region Constructors

        public MeterBoardProjectsPage()
        {
            // Builds the controls declared in the XAML, so named elements are null until this call
            // returns.
            InitializeComponent();
        }

        #endregion
    }
}
