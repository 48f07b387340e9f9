using MvvmCross.Forms.Presenters.Attributes;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.ViewHolders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [MvxContentPagePresentation(Animated = true, WrapInNavigationPage = false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProjectPage : BasePage<SearchProjectViewModel>
    {
    }
}
