/*
 * Xamarin.Forms page code-behind with XAML compiled at build time, based on BasePage with
 * ProjectSettingsViewModel.
 */
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectSettingsPage : BasePage<ProjectSettingsViewModel>
    {
        public ProjectSettingsPage()
        {
            // Builds the controls declared in the page's XAML, so they are unavailable until this
            // runs.
            InitializeComponent();
        }
    }
}
