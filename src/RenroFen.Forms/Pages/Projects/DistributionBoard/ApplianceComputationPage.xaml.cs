/*
 * Code-behind for a build-time-compiled XAML page, derived from BasePage parameterized with
 * ApplianceComputationViewModel.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Items;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ApplianceComputationPage : BasePage<ApplianceComputationViewModel>
	{
		public ApplianceComputationPage ()
		{
			// Builds the XAML-declared controls; they stay unset until this runs.
			InitializeComponent ();
		}
	}
}
