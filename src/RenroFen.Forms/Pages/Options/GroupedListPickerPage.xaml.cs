/*
 * Code-behind for a page tied to GroupedListPickerViewModel, with its XAML compiled at build time
 * instead of parsed at runtime.
 */
using RenroFen.ViewModels.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Options
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupedListPickerPage : BasePage<GroupedListPickerViewModel>
    {
        public GroupedListPickerPage()
        {
            // Builds the controls declared in the XAML; elements named there are null until this
            // call runs.
            InitializeComponent();
        }
    }
}
