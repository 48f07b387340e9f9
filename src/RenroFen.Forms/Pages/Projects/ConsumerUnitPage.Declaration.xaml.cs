using RenroFen.Forms.Converters;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.ConsumerUnit;
using RenroFen.Forms.Effects;
using RenroFen.Forms.Extensions;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Projects.ConsumerUnit;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerUnitPage : BasePage<ConsumerUnitViewModel>
    {
    }
}
