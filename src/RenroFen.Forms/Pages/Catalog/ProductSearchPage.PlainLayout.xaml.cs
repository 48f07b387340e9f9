/*
 * Builds the search page in code: a search header above one grid row where history, results and a
 * spinner overlap, each toggled by view-model bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.CustomControls;
using RenroFen.Helpers;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductSearchPage : BasePage<ProductSearchViewModel>
    {
        private GenericHeaderSearchView Search;
        private CollectionView collectionView;

        /// <summary>
        /// Bindings name no source, so they resolve against the page's BindingContext; views added
        /// later to row 1 draw over earlier ones.
        /// </summary>
        private void InitializeComponent()
        {
            Search = new GenericHeaderSearchView();
            Search.SetBinding(GenericHeaderSearchView.SearchTextProperty, nameof(ProductSearchBaseViewModel.SearchText));
            Search.SetBinding(GenericHeaderSearchView.SearchCommandProperty, nameof(ProductSearchBaseViewModel.ValidateSearchCommand));
            Search.SetBinding(GenericHeaderSearchView.CloseCommandProperty, nameof(ProductSearchViewModel.CloseCommand));

            var resultsLayout = new Grid();
            resultsLayout.SetBinding(IsVisibleProperty, nameof(ProductSearchBaseViewModel.AreEnoughSearchCharacters));

            var invalidSearchView = new StackLayout();
            invalidSearchView.SetBinding(IsVisibleProperty, nameof(ProductSearchBaseViewModel.IsSearchInvalid));

            Search.SetBinding(IsEnabledProperty, nameof(ProductSearchBaseViewModel.IsFTSPopulated));

            var emptySearchResultsView = new StackLayout();
            emptySearchResultsView.SetBinding(IsVisibleProperty, nameof(ProductSearchBaseViewModel.AreSearchResultsEmpty));

            var lastSearchesLayout = new StackLayout();
            lastSearchesLayout.SetBinding(IsVisibleProperty, nameof(ProductSearchBaseViewModel.AreLastSearchResultsVisible));
            lastSearchesLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ProductSearchBaseViewModel.LastSearches));

            var lastViewedProductsLayout = new StackLayout();
            lastViewedProductsLayout.SetBinding(IsVisibleProperty, nameof(ProductSearchBaseViewModel.AreLastViewedProductsVisible));
            lastViewedProductsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ProductSearchBaseViewModel.LastViewedProducts));

            collectionView = new CollectionView();
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ProductSearchBaseViewModel.SearchResults));

            var emptyCurrentResultsView = new StackLayout();
            emptyCurrentResultsView.SetBinding(IsVisibleProperty, nameof(ProductSearchBaseViewModel.AreCurrentSearchResultsEmpty));

            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ProductSearchBaseViewModel.IsLoading));
            loadingIndicator.SetBinding(IsVisibleProperty, nameof(ProductSearchBaseViewModel.IsLoading));

            var historyLayout = new StackLayout
            {
                Children =
                {
                    invalidSearchView,
                    emptySearchResultsView,
                    lastSearchesLayout,
                    lastViewedProductsLayout
                }
            };

            resultsLayout.Children.Add(collectionView);
            resultsLayout.Children.Add(emptyCurrentResultsView);

            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            grid.Children.Add(Search, 0, 0);
            grid.Children.Add(new ScrollView { Content = historyLayout }, 0, 1);
            grid.Children.Add(resultsLayout, 0, 1);
            grid.Children.Add(loadingIndicator, 0, 1);

            Content = grid;
        }
	}
}
