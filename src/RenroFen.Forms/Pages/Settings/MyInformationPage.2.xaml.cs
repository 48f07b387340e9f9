using RenroFen.ViewModels.Settings;

namespace RenroFen.Forms.Pages.Settings
{
    public partial class MyInformationPage : BasePage<MyInformationViewModel>
    {
    }
}
