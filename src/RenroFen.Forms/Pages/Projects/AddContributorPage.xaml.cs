/*
 * Code-behind for a Xamarin.Forms page typed to AddContributorViewModel, with its XAML compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddContributorPage : BasePage<RenroFen.ViewModels.Projects.AddContributorViewModel>
    {
        public AddContributorPage()
        {
            // Builds the controls declared in this page's XAML markup.
            InitializeComponent();
        }
    }
}
