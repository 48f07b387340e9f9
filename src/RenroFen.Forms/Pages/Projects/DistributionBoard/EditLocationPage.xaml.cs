/*
 * A Xamarin.Forms page built from compiled XAML, tied to EditLocationViewModel through its generic
 * BasePage parent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.Forms.Helpers;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditLocationPage : BasePage<EditLocationViewModel>
    {
        /// <summary>
        /// InitializeComponent builds the XAML-defined layout; named elements stay null until it
        /// runs.
        /// </summary>
        public EditLocationPage() => InitializeComponent();
    }
}
