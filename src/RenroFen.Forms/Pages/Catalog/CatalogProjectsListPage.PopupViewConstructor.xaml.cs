/*
 * Constructs the catalog projects list page, whose XAML is compiled at build time and whose base
 * page is typed to the catalog projects list view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Catalog;
using Telerik.XamarinForms.PopupView;
using RenroFen.modules.components.entities;
using Xamarin.Forms.PlatformConfiguration;
using RenroFen.ViewModels.Items;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogProjectsListPage : BasePage<CatalogProjectsListViewModel>
    {
        public CatalogProjectsListPage()
        {
            // Builds the controls declared in the page's XAML, so named elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}
