using RenroFen.ViewModels.Help;

namespace RenroFen.Forms.Pages.Help
{
	public partial class HelpTabPage : BasePage<HelpTabViewModel>
    {
	}
}
