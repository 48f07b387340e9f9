/*
 * Xamarin.Forms page code-behind typed to ContributorsListViewModel through BasePage, with its
 * layout defined in compiled XAML.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContributorsListPage : BasePage<ContributorsListViewModel>
	{
		public ContributorsListPage()
		{
			// Builds the XAML-defined controls; named elements stay null until this call runs.
			InitializeComponent();
		}
	}
}
