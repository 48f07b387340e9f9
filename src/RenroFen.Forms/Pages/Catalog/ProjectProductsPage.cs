/*
 * Binds the page title and product list to the view model and forwards the Id of each tapped
 * product to GoToProductPageCommand.
 */
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Catalog
{
    /// <summary>
    /// The products of a project's catalogue category; tapping one opens it.
    /// </summary>
    public class ProjectProductsPage : BasePage<ProjectProductsViewModel>
    {
        public ProjectProductsPage()
        {
            this.SetBinding(TitleProperty, nameof(ProjectProductsViewModel.CategoryTitle));
            var products = new ListView { ItemTemplate = new DataTemplate(typeof(TextCell)) };
            products.ItemTemplate.SetBinding(TextCell.TextProperty, "Reference");
            products.ItemTemplate.SetBinding(TextCell.DetailProperty, "Description");
            products.SetBinding(ListView.ItemsSourceProperty, nameof(ProjectProductsViewModel.Products));
            // The cast expects every list item to be a CatalogProductItemViewModel. The
            // null-conditional skips the call while ViewModel is still null.
            products.ItemTapped += (sender, e) => ViewModel?.GoToProductPageCommand.Execute(((RenroFen.ViewModels.Items.CatalogProductItemViewModel)e.Item).Id);
            Content = products;
        }
    }
}
