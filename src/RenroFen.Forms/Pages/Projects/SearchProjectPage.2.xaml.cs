using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProjectPage : BasePage<SearchProjectViewModel>
    {
    }
}
