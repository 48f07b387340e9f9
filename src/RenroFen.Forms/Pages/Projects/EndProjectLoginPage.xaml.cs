/*
 * Code-behind for a XAML page typed to EndProjectLoginViewModel through BasePage; its constructor
 * only builds the XAML, which is compiled at build time.
 */
using FFImageLoading.Forms;
using RenroFen.ViewModels.Projects;
using SkiaSharp;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using RenroFen.Forms.Helpers;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EndProjectLoginPage : BasePage<EndProjectLoginViewModel>
    {
        public EndProjectLoginPage()
        {
            // Creates the controls declared in the XAML; fields for named elements stay null until
            // this call runs.
            InitializeComponent();
        }
    }
}
