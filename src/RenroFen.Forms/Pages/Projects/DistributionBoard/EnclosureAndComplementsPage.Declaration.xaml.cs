using RenroFen.Forms.CustomControl;
using RenroFen.Models;
using RenroFen.ViewModels.Projects.DistributionBoard;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnclosureAndComplementsPage : BasePage<EnclosureAndComplementsViewModel>
    {
    }
}
