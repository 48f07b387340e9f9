/*
 * Xamarin.Forms page for project documents; its constructor only loads the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectDocumentsPage : BasePage<ViewModels.Projects.ProjectDocumentsViewModel>
    {
        public ProjectDocumentsPage()
        {
            // Without this call, the controls declared in XAML are never created.
            InitializeComponent();
        }
    }
}
