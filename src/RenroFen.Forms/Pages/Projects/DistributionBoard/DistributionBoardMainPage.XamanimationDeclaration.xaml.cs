using RenroFen.ViewModels.ProjectCreators.ProjectCreatorScreens;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamanimation;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistributionBoardMainPage : BaseRailedBoardMainPage<DistributionBoardMainViewModel>
    {
    }
}
