/*
 * Code-behind for a XAML page whose base class is given AddPictureViewModel as its type argument.
 */
namespace RenroFen.Forms.Pages.Projects
{
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using RenroFen.ViewModels.Projects;

    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddPicturePage : BasePage<AddPictureViewModel>
	{
		public AddPicturePage ()
		{
			// Builds the compiled XAML layout, so named controls exist only after this call.
			InitializeComponent ();
		}
    }
}
