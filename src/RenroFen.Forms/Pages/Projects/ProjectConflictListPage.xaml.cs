/*
 * Page whose XAML is compiled at build time, bound to a typed view model through BasePage.
 */
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectConflictListPage : BasePage<RenroFen.ViewModels.Projects.ProjectConflictListViewModel>
    {
        public ProjectConflictListPage()
        {
            // Builds the controls declared in XAML; without this call none of them exist.
            InitializeComponent();
        }
    }
}
