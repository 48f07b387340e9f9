/*
 * Code-behind for a page tied to LoginOpenIdLoadingViewModel through BasePage; its constructor
 * builds the compiled XAML layout.
 */
using RenroFen.ViewModels;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginOpenIdLoadingPage : BasePage<LoginOpenIdLoadingViewModel>
    {
        public LoginOpenIdLoadingPage()
        {
            InitializeComponent();
        }
    }
}
