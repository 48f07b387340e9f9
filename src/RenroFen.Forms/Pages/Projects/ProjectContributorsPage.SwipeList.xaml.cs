/*
 * Code-behind that ties the contributors page to its view model through the generic base page.
 */
using RenroFen.ViewModels.Projects;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectContributorsPage : BasePage<ProjectContributorsViewModel>
    {
        public ProjectContributorsPage()
        {
            // Builds the XAML-declared layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
