/*
 * Code-behind for a help page whose XAML is compiled at build time; the constructor only loads
 * that markup.
 */
using RenroFen.ViewModels.Help;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpContactListPage
    {
        public HelpContactListPage()
        {
            // Builds the controls declared in the paired XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
