/*
 * Connects the catalog tab's controls to its view model: the search bar and the last-viewed strip
 * get bindings, while the discover and documentation areas pass the view model and property names
 * to handlers that run whenever their binding context changes.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Utils;
using RenroFen.Utils.Helpers;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogTabPage : BasePage<CatalogTabViewModel>
    {
        /// <summary>
        /// The handler lambdas read ViewModel when the event fires, not when subscribed, and nameof
        /// keeps the property names in step with any renames.
        /// </summary>
        protected override void BindViewModel()
        {
            // Search bar
            searchBar.SetBinding(GenericSearchBarView.CommandProperty, new Binding(nameof(CatalogTabViewModel.GoToSearchProductPageCommand)));

            // Last viewed products
            scrollView.SetBinding(CustomScrollView.IsVisibleWithCollectionProperty, new Binding(nameof(CatalogTabViewModel.LastViewedProducts) + ".Count"));
            // Here the ".Count" path hands IsVisibleWithCollection a number, for example 0 for an
            // empty list, while ItemsSource is named by expression, so the compiler checks it.
            scrollView.Bind(a => a.ItemsSource, () => ViewModel.LastViewedProducts);

            // Discover container
            stackLayout.BindingContextChanged += (sender, e) => stackLayoutHandlerChanged(sender, e, ViewModel, nameof(ViewModel.Categories), nameof(ViewModel.HasDiscoverContent));

            // Documentation
            bottomContentView.BindingContextChanged += (sender, e) => bottomContentViewHandlerChanged(sender, e, ViewModel, nameof(ViewModel.HasDocumentationContent), nameof(ViewModel.GoToDocumentationCommand), nameof(ViewModel.GoToSearchProductPageCommand));
        }
    }
}
