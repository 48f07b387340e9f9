/*
 * Code-behind for a XAML-compiled page that specializes the generic railed-board main page base
 * with the communication box customization view model type.
 */
using RenroFen.Forms.Cells;

using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CommunicationBoxMainCustomizationPage : BaseRailedBoardMainPage<CommunicationBoxMainCustomizationViewModel>
	{
		public CommunicationBoxMainCustomizationPage()
		{
			// Loads the compiled XAML markup, so elements declared in it are only set after this
			// call.
			InitializeComponent();
		}
	}
}
