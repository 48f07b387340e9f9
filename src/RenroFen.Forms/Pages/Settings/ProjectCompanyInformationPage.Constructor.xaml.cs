/*
 * Compiled XAML page bound through its generic base to a project view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace RenroFen.Forms.Pages.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("Pages/Projects/ProjectCompanyInformationPage.xaml")]
	public partial class ProjectCompanyInformationPage : BasePage<ViewModels.Projects.ProjectCompanyInformationViewModel>
	{
		public ProjectCompanyInformationPage()
		{
			InitializeComponent ();
		}
	}
}
