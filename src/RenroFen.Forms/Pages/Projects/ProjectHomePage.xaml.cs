/*
 * A Xamarin.Forms page typed by its generic base to ProjectHomeViewModel, with its XAML compiled
 * at build time.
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
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
