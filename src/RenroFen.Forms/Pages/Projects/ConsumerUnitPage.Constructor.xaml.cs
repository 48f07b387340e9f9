/*
 * Constructs the consumer unit page, whose XAML layout is compiled at build time, typed to its
 * view model.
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
            // Without this call the controls declared in XAML are never created.
            InitializeComponent();
        }
    }
}
