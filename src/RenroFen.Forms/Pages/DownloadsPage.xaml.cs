/*
 * Code-behind for a downloads page whose XAML is compiled at build time, typed to
 * DownloadsViewModel.
 */
using RenroFen.ViewModels;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadsPage : BasePage<DownloadsViewModel>
    {
        public DownloadsPage()
        {
            // Builds the XAML-defined layout; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
