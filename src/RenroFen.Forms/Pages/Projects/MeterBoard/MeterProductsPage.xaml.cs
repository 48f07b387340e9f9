/*
 * Page code-behind typed to the meter products view model; its XAML is compiled at build time.
 */
using RenroFen.ViewModels.Projects.MeterBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterProductsPage : BasePage<MeterProductsViewModel>
    {
        public MeterProductsPage()
        {
            // Builds the page from its XAML, so named elements exist after this call.
            InitializeComponent();
        }
    }
}
