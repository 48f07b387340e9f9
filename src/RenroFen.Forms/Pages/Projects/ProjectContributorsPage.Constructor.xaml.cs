/*
 * Builds the project contributors page, a compiled-XAML page whose base type is parameterised by
 * its view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Projects;

namespace RenroFen.Forms.Pages.Projects
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectContributorsPage : BasePage<ProjectContributorsViewModel>
    {
        public ProjectContributorsPage()
        {
            // Loads the XAML-declared controls, so they exist only after this call.
            InitializeComponent();
        }
    }
}
