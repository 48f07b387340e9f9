/*
 * Xamarin.Forms page whose layout is compiled XAML, with RangeOptionsViewModel as its base page's
 * type argument.
 */
using RenroFen.ViewModels.WiringAccessories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RangeOptionsPage : BasePage<RangeOptionsViewModel>
    {
        public RangeOptionsPage()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
