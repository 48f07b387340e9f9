/*
 * Code-behind for a compiled XAML page whose generic base page takes SelectRangeViewModel as its
 * type argument.
 */
using RenroFen.ViewModels.Projects.WiringAccessoriesLabeling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessoriesLabeling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectRangePage : BasePage<SelectRangeViewModel>
    {
        public SelectRangePage()
        {
            // Builds the elements declared in the page's XAML, so it must run before anything uses
            // them.
            InitializeComponent();
        }
    }
}
