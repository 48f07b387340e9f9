/*
 * Code-behind for a XAML page compiled at build time; its constructor just builds the XAML-defined
 * layout.
 */
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryComfortLevelPage
    {
        public InventoryComfortLevelPage()
        {
            // Generated from the XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
