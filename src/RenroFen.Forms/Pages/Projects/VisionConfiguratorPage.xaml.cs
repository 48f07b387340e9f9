/*
 * Code-behind for a page typed to VisionConfiguratorViewModel through BasePage, whose constructor
 * only builds the layout from XAML.
 */
using MvvmCross.Forms.Presenters.Attributes;
using RenroFen.ViewModels.Projects.VisionConfigurator;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("Pages/Projects/VisionConfiguratorPage.xaml")]
	public partial class VisionConfiguratorPage : BasePage<VisionConfiguratorViewModel>
	{
		public VisionConfiguratorPage()
		{
			// Creates the controls declared in the compiled XAML file named above.
			InitializeComponent();
		}
	}
}
