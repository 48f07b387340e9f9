using RenroFen.ViewModels.Projects.DistributionBoard;
using MvvmCross.Binding.BindingContext;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplianceProductPage : BasePage<ApplianceProductViewModel>
    {
    }
}
