/*
 * Code-behind for a help page whose layout comes from XAML compiled at build time, typed by
 * HelpFlowConfigurationHowToViewModel.
 */
using RenroFen.ViewModels.Help;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpFlowConfigurationHowToPage : BasePage<HelpFlowConfigurationHowToViewModel>
    {
        public HelpFlowConfigurationHowToPage ()
        {
            // Builds the XAML-defined elements; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
