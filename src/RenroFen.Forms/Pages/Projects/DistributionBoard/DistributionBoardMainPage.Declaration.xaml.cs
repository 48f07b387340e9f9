using MvvmCross;
using MvvmCross.Forms.Views;
using RenroFen.Controllers;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.Item.RailItem;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using DataLayer.Portable.Valvovan;
using RenroFen.Forms.Helpers;
using RenroFen.Helpers;
using RenroFen.Models;
using RenroFen.Services.Interfaces;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistributionBoardMainPage : BaseRailedBoardMainPage<DistributionBoardMainViewModel>
    {
    }
}
