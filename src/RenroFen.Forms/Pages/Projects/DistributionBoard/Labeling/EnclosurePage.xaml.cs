/*
 * Xamarin.Forms page whose layout comes from compiled XAML, derived from a generic base page typed
 * to EnclosureViewModel.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.ViewModels.Projects.DistributionBoard.Labeling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard.Labeling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnclosurePage : BasePage<EnclosureViewModel>
    {
        public EnclosurePage()
        {
            // Builds the controls declared in the XAML; any named elements stay null until this
            // call finishes.
            InitializeComponent();
        }
    }
}
