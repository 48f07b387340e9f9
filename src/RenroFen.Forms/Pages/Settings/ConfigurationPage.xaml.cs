/*
 * Compiled XAML page typed to the configuration view model through its generic base.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfigurationPage : BasePage<ViewModels.Settings.ConfigurationViewModel>
	{
		public ConfigurationPage ()
		{
			// Builds the controls declared in this page's XAML.
			InitializeComponent ();
		}
	}
}
