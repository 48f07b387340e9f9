/*
 * Code-behind for a page whose XAML is compiled at build time, typed to ProductDocumentsViewModel
 * through its generic base.
 */
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDocumentsPage : BasePage<ProductDocumentsViewModel>
    {
        public ProductDocumentsPage()
        {
            // Loads the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
