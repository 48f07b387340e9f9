/*
 * Code-behind for a settings page built on BasePage with PrivacyViewModel; its XAML is compiled at
 * build time.
 */
using RenroFen.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPage : BasePage<PrivacyViewModel>
    {
        public PrivacyPage()
        {
            // Builds the controls declared in the page's XAML; named elements are null until this
            // runs.
            InitializeComponent();
        }
    }
}
