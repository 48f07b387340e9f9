using MvvmCross.Forms.Presenters.Attributes;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [MvxContentPagePresentation(Animated = true, WrapInNavigationPage = false)]
    public partial class SearchProjectPage : BasePage<SearchProjectViewModel>
    {
    }
}
