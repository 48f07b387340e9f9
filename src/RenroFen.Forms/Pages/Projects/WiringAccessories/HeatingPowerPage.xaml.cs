/*
 * Code-behind pairing a XAML-defined page with HeatingPowerViewModel through BasePage's type
 * argument.
 */
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    public partial class HeatingPowerPage : BasePage<HeatingPowerViewModel>
    {
        public HeatingPowerPage()
        {
            // Builds the controls declared in XAML.
            InitializeComponent();
        }
    }
}
