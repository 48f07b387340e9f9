/*
 * Loads the page's XAML at runtime, then fetches the element named "rootGrid" into a field for
 * code-behind use.
 */
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardsSummaryPage : BasePage<BoardsSummaryViewModel>
    {
        private Grid rootGrid;
        private void __InitComponentRuntime()
        {
			this.LoadFromXaml(typeof(BoardsSummaryPage));
			// This lookup must follow LoadFromXaml, because the named grid exists only once the
			// XAML tree has been built.
			rootGrid = this.FindByName<Grid>("rootGrid");
		}
    }
}
