using RenroFen.Core.Managers.App.Localization;
using RenroFen.Core.Services.Navigation;
using RenroFen.Forms.App;
using RenroFen.Shared.Entities;
using RenroFen.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Items;
using FFImageLoading.Forms;
using RenroFen.Strings.Loc;

namespace RenroFen.Forms.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabPage : BasePage<HomeTabViewModel>
    {
    }
}
