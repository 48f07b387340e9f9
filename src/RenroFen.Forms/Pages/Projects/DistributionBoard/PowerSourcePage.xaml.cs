/*
 * Code-behind for a XAML page that is compiled at build time and typed to PowerSourceViewModel
 * through the generic BasePage.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using MvvmCross.Forms.Views;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PowerSourcePage : BasePage<PowerSourceViewModel>
    {
        public PowerSourcePage()
        {
            // Builds the controls declared in the paired XAML; without this call the page would
            // show none of them.
            InitializeComponent();
        }
    }
}
