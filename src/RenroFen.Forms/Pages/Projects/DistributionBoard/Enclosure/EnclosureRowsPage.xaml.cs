/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard.Enclosure
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnclosureRowsPage
	{
		public EnclosureRowsPage()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
