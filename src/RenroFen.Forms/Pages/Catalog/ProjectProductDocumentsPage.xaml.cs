/*
 * Xamarin.Forms page with compiled XAML, built on BasePage typed to
 * ProjectProductDocumentsViewModel.
 */
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectProductDocumentsPage : BasePage<ProjectProductDocumentsViewModel>
    {
        public ProjectProductDocumentsPage()
        {
            // Builds the elements declared in the page's XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
