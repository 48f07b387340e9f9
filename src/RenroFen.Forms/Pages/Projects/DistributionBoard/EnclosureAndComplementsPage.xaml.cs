/*
 * Declares a Xamarin.Forms page with compiled XAML, tied to EnclosureAndComplementsViewModel
 * through BasePage's generic argument.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnclosureAndComplementsPage : BasePage<EnclosureAndComplementsViewModel>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EnclosureAndComplementsPage ()
		{
			// Builds the XAML-defined controls; named elements stay null until this runs.
			InitializeComponent();            
        }
    }
}
