/*
 * Xamarin.Forms page with a XAML layout compiled at build time, typed to
 * ProjectContributorsViewModel through the generic BasePage.
 */
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectContributorsPage : BasePage<ProjectContributorsViewModel>
    {
        public ProjectContributorsPage()
        {
            // Builds the XAML-declared controls, which stay null until this call runs.
            InitializeComponent();
        }
    }
}
