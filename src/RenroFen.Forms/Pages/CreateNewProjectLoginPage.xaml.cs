/*
 * Code-behind for a Xamarin.Forms page with compiled XAML, typed to CreateNewProjectLoginViewModel
 * through the generic BasePage.
 */
using RenroFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNewProjectLoginPage : BasePage<CreateNewProjectLoginViewModel>
    {
        public CreateNewProjectLoginPage()
        {
            // Builds the controls declared in the page's XAML; skipping it leaves the page empty.
            InitializeComponent();
        }
    }
}
