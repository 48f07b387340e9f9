using RenroFen.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Items;
using FFImageLoading.Forms;

namespace RenroFen.Forms.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabPage : BasePage<HomeTabViewModel>
    {
    }
}
