/*
 * Code-behind for a XAML page compiled at build time and typed through BasePage with
 * ComplementsHouseholdTrunkingDetailsViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels;


namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ComplementsHouseholdTrunkingDetailsPage : BasePage<ComplementsHouseholdTrunkingDetailsViewModel>
	{
		public ComplementsHouseholdTrunkingDetailsPage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
