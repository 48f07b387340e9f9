/*
 * Constructs the project home page and loads its XAML-defined layout when the page is created.
 */
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectHomePage : BasePage<ProjectHomeViewModel>
    {
        public ProjectHomePage()
        {
            // Loads the compiled XAML, and named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
