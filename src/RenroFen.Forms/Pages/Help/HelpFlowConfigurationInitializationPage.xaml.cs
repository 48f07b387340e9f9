/*
 * Defines a page whose XAML is compiled at build time, typed by BasePage over
 * HelpFlowConfigurationInitializationViewModel.
 */
using RenroFen.ViewModels.Help;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpFlowConfigurationInitializationPage : BasePage<HelpFlowConfigurationInitializationViewModel>
    {
        public HelpFlowConfigurationInitializationPage()
        {
            // Loads the page's XAML-declared elements; without this call the page would be empty.
            InitializeComponent();
        }
    }
}
