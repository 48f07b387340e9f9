/*
 * Code-behind for a XAML page whose BasePage type argument is EditMultiOutgoingLocationViewModel;
 * its only work is loading its markup.
 */
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditMultiOutgoingLocationPage : BasePage<EditMultiOutgoingLocationViewModel>
    {
        public EditMultiOutgoingLocationPage()
        {
            // Builds the controls declared in the compiled XAML; without this call they are never
            // created.
            InitializeComponent();
        }
    }
}
