/*
 * Defines a XAML-compiled page whose generic base page is typed with the mechanism options view
 * model.
 */
namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;
  using global::RenroFen.ViewModels.Projects.WiringAccessories;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MechanismOptionsPage : BasePage<MechanismOptionsViewModel>
	{
		public MechanismOptionsPage()
		{
      // Builds the page's XAML-declared elements, so any code using them must run after this call.
      this.InitializeComponent();
		}
	}
}
