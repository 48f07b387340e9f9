/*
 * Xamarin.Forms page whose XAML is compiled at build time, with its base page typed to the
 * consumer unit view model.
 */
using RenroFen.ViewModels.Projects.ConsumerUnit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerUnitPage : BasePage<ConsumerUnitViewModel>
    {
        public ConsumerUnitPage()
        {
            // Builds the controls declared in the page's XAML, so none of them exist before this
            // call.
            InitializeComponent();
        }
    }
}
