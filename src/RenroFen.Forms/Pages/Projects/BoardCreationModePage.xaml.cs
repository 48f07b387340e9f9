/*
 * Code-behind for a XAML page whose base class is parameterized with BoardCreationModeViewModel;
 * the markup is compiled at build time.
 */
using RenroFen.ViewModels.Projects;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardCreationModePage : BasePage<BoardCreationModeViewModel>
    {
        public BoardCreationModePage()
        {
            // Builds the page's elements from its XAML, so any named element is null before this
            // call.
            InitializeComponent();
        } 
    }
}
