/*
 * Code-behind for a compiled XAML page, typed through its base class to the meter board creation
 * view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MeterBoardCreatePage : BasePage<RenroFen.ViewModels.Projects.MeterBoard.MeterBoardCreateViewModel>
	{

        public MeterBoardCreatePage()
        {
            // Builds the elements declared in XAML, so named controls stay null until this call
            // runs.
            InitializeComponent();
        }

        
    }
}
