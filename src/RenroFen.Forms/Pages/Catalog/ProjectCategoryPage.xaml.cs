/*
 * Backs a page whose layout is defined in XAML and compiled at build time; its generic base is
 * typed to ProjectCategoryViewModel.
 */
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectCategoryPage : BasePage<ProjectCategoryViewModel>
    {
        public ProjectCategoryPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows none of
            // them.
            InitializeComponent();
        }
    }
}
