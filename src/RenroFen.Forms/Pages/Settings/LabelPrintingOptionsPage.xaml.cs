/*
 * Code-behind for a Xamarin.Forms page built on BasePage with LabelPrintingOptionsViewModel, its
 * XAML compiled at build time.
 */
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelPrintingOptionsPage : BasePage<LabelPrintingOptionsViewModel>
    {
        public LabelPrintingOptionsPage()
        {
            // Builds the page from its XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
