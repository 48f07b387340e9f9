/*
 * Defines a XAML page, derived from BasePage over EditProjectInfoViewModel, whose constructor only
 * loads the page's markup.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using RenroFen.ViewModels.Projects;

namespace RenroFen.Forms.Pages.Projects
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditProjectInfoPage : BasePage<EditProjectInfoViewModel>
	{
		public EditProjectInfoPage ()
		{
			// Builds the controls declared in the page's XAML, which the XamlCompilation attribute
			// has compiled at build time.
			InitializeComponent ();
		}
	}
}
