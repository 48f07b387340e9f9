/*
 * Code-behind for a page typed on GermanBoardSelectionViewModel via BasePage, whose constructor
 * only loads its build-time compiled XAML layout.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RenroFen.ViewModels.Projects;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GermanBoardSelectionPage : BasePage<GermanBoardSelectionViewModel>
    {
        public GermanBoardSelectionPage()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
