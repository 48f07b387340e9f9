/*
 * Defines a compiled-XAML page typed to VoiceControlViewModel through its base class, adding no
 * behavior beyond loading its markup.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoiceControlPage : BasePage<VoiceControlViewModel>
    {
        public VoiceControlPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
