/*
 * Page code-behind tied by its generic base to FlowR2SystemViewModel; its XAML is compiled at
 * build time.
 */
using RenroFen.ViewModels.Projects.MeterBoard;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlowR2SystemPage : BasePage<FlowR2SystemViewModel>
    {
        public FlowR2SystemPage()
        {
            InitializeComponent();
        }
    }
}
