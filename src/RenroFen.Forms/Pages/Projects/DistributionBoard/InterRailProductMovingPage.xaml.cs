/*
 * Code-behind for a XAML page compiled at build time, deriving from BasePage with
 * InterRailProductMovingViewModel as its type argument.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    using Xamarin.Forms;
    using RenroFen.ViewModels.Projects.DistributionBoard;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InterRailProductMovingPage : BasePage<InterRailProductMovingViewModel>
    {
        public InterRailProductMovingPage()
        {
            // Generated from the XAML markup, this builds the page's elements; named elements are
            // unusable before it runs.
            InitializeComponent();
        }
    }
}
