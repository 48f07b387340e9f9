/*
 * Catalog product list screen that narrows search results by categories chosen on a separate
 * filter page. Prepare turns off free searching and shows the filter button when the screen opens
 * with preset search text, several search texts or product ids. LoadDataFromSearchTextAsync
 * rebuilds SearchProducts through the base loaders, keeps only products whose category is in
 * SelectedCategories, and keeps one product per Reference. It then maps the products from
 * GetProductsAsync into CatalogProductItemViewModel rows and assigns them to Products. Returning
 * from the filter page and removing a category both change SelectedCategories and rerun that load.
 * They also raise ResetProductsScrollInteraction, which Initialize creates.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Items;
using CategoryItemViewModel = RenroFen.ViewModels.Items.CategoryItemViewModel;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// The attribute tags this view model with the Catalog tab type.
    /// </summary>
    [TabType(TabType = TabType.Catalog)]
    public class ProductsViewModel : ProductsBaseViewModel
    {
        /// <summary>
        /// The same repository and service are also passed to the base class; this class keeps its
        /// own references for category lookups and image fetches during loading.
        /// </summary>
        private readonly IValvovanProductRepository     _valvovanProductRepository;
        private readonly IValvovanProductService        _valvovanProductService;

        /// <summary>
        /// Used only to read HasDeepValvovan, which decides whether flag text and type are put on
        /// each row.
        /// </summary>
        private readonly IMarketFeatureService      _marketFeatureService;

        /// <summary>
        /// Starts as true; Prepare sets it to false when the screen is opened with a preset search.
        /// </summary>
        private bool                                _canSearch = true;

        /// <summary>
        /// Rows from the most recent load; GoToFiltersPageAsync puts them back into Products when
        /// the filter page returns no result.
        /// </summary>
        private ObservableCollection<CatalogProductItemViewModel>   _visibleProducts;
        /// <summary>
        /// Null means no category filter. An empty collection would filter out every product,
        /// because Any on an empty collection is false, so the code sets this to null instead of
        /// leaving it empty.
        /// </summary>
        private ObservableCollection<CategoryItemViewModel>         _selectedCategories;

        private ICommand                            _goToFilterPageCommand;
        private ICommand                            _removeFilterCommand;

        private bool                                _isFilterVisible;

        /// <summary>
        /// Null until Initialize runs, so the filter and remove handlers depend on Initialize
        /// having completed before they raise it.
        /// </summary>
        private MvxInteraction<bool>                _resetProductsScrollInteraction;

        public ProductsViewModel(IMvxLogProvider logProvider,
                                 IMvxNavigationService navigationService,
                                 IUserDialogs userDialogs,
                                 IAnalyticsService analyticsService,
                                 IValvovanProductRepository valvovanProductRepository,
                                 IValvovanProductService valvovanProductService,
                                 IAccessoryRepository accessoryRepository,
                                 IMarketRuleRepository marketRuleRepository,
                                 ISearchService searchService,
                                 IValvovanProductFlagService valvovanProductFlagService,
                                 IMarketFeatureService marketFeatureService)
                                : base(logProvider,
                                       navigationService,
                                       userDialogs,
                                       analyticsService,
                                       valvovanProductRepository,
                                       valvovanProductService,
                                       accessoryRepository,
                                       marketRuleRepository,
                                       searchService,
                                       valvovanProductFlagService,
                                       marketFeatureService)
        {
            _valvovanProductRepository  = valvovanProductRepository;
            _valvovanProductService     = valvovanProductService;
            _marketFeatureService   = marketFeatureService;
        }

        #region Properties

        public bool IsFilterVisible
        {
            get => _isFilterVisible;
            set => SetProperty(ref _isFilterVisible, value);
        }

        public bool CanSearch
        {
            get => _canSearch;
            set => SetProperty(ref _canSearch, value);
        }

        public ObservableCollection<CategoryItemViewModel> SelectedCategories
        {
            get => _selectedCategories;
            set => SetProperty(ref _selectedCategories, value);
        }

        public ICommand GoToFilterPageCommand
        {
            get => _goToFilterPageCommand;
            set => SetProperty(ref _goToFilterPageCommand, value);
        }

        public ICommand RemoveFilterCommand
        {
            get => _removeFilterCommand;
            set => SetProperty(ref _removeFilterCommand, value);
        }

        public MvxInteraction<bool> ResetProductsScrollInteraction
        {
            get => _resetProductsScrollInteraction;
            set => SetProperty(ref _resetProductsScrollInteraction, value);
        }

        #endregion

        /// <summary>
        /// The base Prepare runs first so it can take what it needs from the parameter before this
        /// class decides whether to lock searching.
        /// </summary>
        public override void Prepare(ProductsParameter productsParameter)
        {
            base.Prepare(productsParameter);

            // Any one of the three inputs counts as a preset search: non-empty search text, a
            // non-empty SearchTexts list, or a non-empty ProductIds list.
            if (!string.IsNullOrEmpty(productsParameter.SearchText)
                || productsParameter.SearchTexts.IsNotEmpty()
                || productsParameter.ProductIds.IsNotEmpty())
            {
                CanSearch = false;
                IsFilterVisible = true;
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Created only after the base initialization has finished.
            ResetProductsScrollInteraction = new MvxInteraction<bool>();
        }

        #region Protected Methods

        protected override void SetupCommands()
        {
            // Both commands share the base CanExecute check and are assigned before
            // base.SetupCommands runs.
            GoToFilterPageCommand = new MvxAsyncCommand(GoToFiltersPageAsync, CanExecute);
            RemoveFilterCommand = new MvxAsyncCommand<CategoryItemViewModel>(OnRemoveFilterAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// The catalog product page receives only the product id in its parameter.
        /// </summary>
        protected override Task GoToProductPageAsync(int productId)
        {
            var productParameter = new ValvovanProductParameter
            {
                Id = productId
            };

            return NavigationService.Navigate<ValvovanProductViewModel, ValvovanProductParameter, EmptyResult>(productParameter);
        }

        protected override Task GoToSearchProductPageAsync()
        {
            return NavigationService.Navigate<ProductSearchViewModel, EmptyResult>();
        }

        /// <summary>
        /// Rebuilds the visible list from scratch, and is rerun every time the category selection
        /// changes.
        /// </summary>
        protected override async Task LoadDataFromSearchTextAsync()
        {
            IsBusy = true;

            // SearchProducts is reset, then the id loader runs before the search-text loader, one
            // after the other.
            SearchProducts = new List<ValvovanProduct>();

            await LoadProductsByIdAsync();
            await LoadProductsBySearchTextAsync();

            IEnumerable<ValvovanProduct> finalProducts;
            // Each product needs its own awaited repository lookup for its category id, so the
            // filter runs in sequence and keeps the original order.
            if (SelectedCategories != null)
            {
                var productsFromSelectedCategories = new List<ValvovanProduct>();

                foreach (var product in SearchProducts)
                {
                    var categoryId = await _valvovanProductRepository.GetCategoryByProductAsync(product);

                    if (SelectedCategories.Any(category => category.Id == categoryId))
                    {
                        productsFromSelectedCategories.Add(product);
                    }
                }

                finalProducts = productsFromSelectedCategories;
            }
            else
            {
                finalProducts = SearchProducts;
            }

            // Groups products by Reference and keeps, in each group, the product whose
            // ShortDescription (or Description) sorts highest. For example, if products sharing
            // reference A have short descriptions "Ball" and "Gate", the one with "Gate" is kept.
            // A null text sorts lowest, so any product that has text wins over one that has none.
            FilteredProducts = ShouldUseProductShortDescription
                             ? finalProducts.GroupBy(s => s.Reference)
                                            .Select(group => group.OrderByDescending(item => item.ShortDescription).First())
                             : finalProducts.GroupBy(v => v.Reference)
                                            .Select(group => group.OrderByDescending(item => item.Description).First());

            ItemThreshold = 1;
            // A new collection is created on every load, so the instance already bound to Products
            // is replaced and not modified.
            _visibleProducts = new ObservableCollection<CatalogProductItemViewModel>();

            // The rows come from the base GetProductsAsync and not directly from FilteredProducts.
            var searchItems = await GetProductsAsync();

            foreach (var product in searchItems)
            {
                var categoryId = await _valvovanProductRepository.GetCategoryByProductAsync(product);

                // The category id and image are awaited one product at a time. The row description
                // uses ShortDescription and falls back to Description when ShortDescription is
                // null or empty.
                var productSchema = new CatalogProductItemViewModel
                {
                    Id          = product.Id,
                    CategoryId  = categoryId,
                    Reference   = product.Reference,
                    Description = string.IsNullOrEmpty(product.ShortDescription)
                                ? product.Description
                                : product.ShortDescription,
                    ImageUrl    = await _valvovanProductService.GetImageAsync(product.Id)
                };

                // Flags are set only when the market has the HasDeepValvovan feature and the base
                // HasFlags is true. Otherwise FlagText and FlagType keep their default values.
                if (_marketFeatureService.HasDeepValvovan && HasFlags)
                {
                    productSchema.FlagText = GetFlagTextForProduct(product);
                    productSchema.FlagType = product.FlagType;
                }

                _visibleProducts.Add(productSchema);
            }

            // Products is assigned once, after every row has been built, so the view receives the
            // full list in one change.
            Products = _visibleProducts;

            IsBusy = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the filter page with the current products and selection, then applies whatever
        /// selection comes back.
        /// </summary>
        private async Task GoToFiltersPageAsync()
        {
            // Grouping and flattening keeps every product but puts products with the same
            // Reference next to each other. For example, A1, B1, A2 becomes A1, A2, B1.
            var products = SearchProducts.GroupBy(product => product.Reference)
                                         .SelectMany(x => x.ToList()).ToList();

            var parameters = new FilterProductsParameter
            {
                SelectedCategories  = _selectedCategories?.ToList(),
                SearchProducts      = products
            };

            // The result is null when the filter page closes without returning a selection, which
            // is handled in the else branch below.
            var filters = await NavigationService.Navigate<FilterProductsViewModel, FilterProductsParameter, FilterProductsResult>(parameters);

            // Raised after every return from the filter page, whether or not a selection came
            // back.
            ResetProductsScrollInteraction.Raise(false);

            if (filters != null)
            {
                // An empty selection becomes null, so the reload shows all search results and not
                // an empty list.
                if (filters.SelectedCategories.Any())
                {
                    SelectedCategories = new ObservableCollection<CategoryItemViewModel>(filters.SelectedCategories);
                    await LoadDataFromSearchTextAsync();
                }
                else
                {
                    SelectedCategories = null;
                    await LoadDataFromSearchTextAsync();
                }
            }
            else
            {
                // With no result the selection is left unchanged and the rows from the last load
                // are put back.
                Products = _visibleProducts;
            }
        }

        /// <summary>
        /// Removes one category from the filter and reloads. It expects SelectedCategories to be
        /// non-null, which holds when the remove command is used on a shown selected category.
        /// </summary>
        private async Task OnRemoveFilterAsync(CategoryItemViewModel categoryItem)
        {
            SelectedCategories.Remove(categoryItem);

            // Removing the last category clears the filter to null, following the same rule as the
            // filter page handler.
            if (!SelectedCategories.Any())
            {
                SelectedCategories = null;
            }

            await LoadDataFromSearchTextAsync();

            // The scroll interaction is raised only when some categories are still selected;
            // clearing the last one reloads without raising it.
            if (SelectedCategories != null && SelectedCategories.Any())
            {
                ResetProductsScrollInteraction.Raise(false);
            }
        }

        #endregion
    }
}
