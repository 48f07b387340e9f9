/*
 * Builds the catalog projects list page in code after the XAML loads: it adds a close button to
 * the header, then binds that button, the search bar and the collection view to the page's
 * CatalogProjectsListViewModel.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Cells.Catalog;
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Catalog
{
    public partial class CatalogProjectsListPage : BasePage<CatalogProjectsListViewModel>
    {
        public CatalogProjectsListPage()
        {
            // This must run first, because it creates the header, SearchBarView and collectionView
            // fields used below.
            InitializeComponent();

            var closeButton = new Button
            {
                Text = "\u2715",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // Binding paths are read from the BindingContext at runtime; nameof only supplies the
            // name.
            closeButton.SetBinding(Button.CommandProperty, nameof(CatalogProjectsListViewModel.CloseCommand));
            header.Children.Add(closeButton);

            SearchBarView.SetBinding(Frame.IsVisibleProperty, "HasSearchResults");
            SearchBarView.SetBinding(GenericSearchBarView.CommandProperty, "CreateProjectCommand");
            // The search bar's parameter is what KeyValueConverter builds from the command and the
            // projects list, and it is rebuilt when either one changes.
            SearchBarView.SetBinding(GenericSearchBarView.CommandParameterProperty, new MultiBinding
            {
                Bindings = {
                    new Binding(nameof(CatalogProjectsListViewModel.CreateProjectCommand)),
                    new Binding(nameof(CatalogProjectsListViewModel.ProjectsList))
                },
                Converter = new KeyValueConverter()
            });
            SearchBarView.SetBinding(GenericSearchBarView.SearchTextProperty, new Binding(nameof(CatalogProjectsListViewModel.SearchText)));

            collectionView.SetBinding(ItemsView.ItemsSourceProperty, nameof(CatalogProjectsListViewModel.ProjectsList));
        }
    }
}
