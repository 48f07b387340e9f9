/*
 * Lets the user search a product guide list by reference prefix and hands the chosen product back
 * to the screen that opened this one. Prepare stores the node type, product to open and
 * restriction flag from the navigation parameter. Initialize then runs an empty search that lists
 * everything, and every change to SearchText starts another search. Each search loads the list
 * from the repository, narrows and prefix-filters it, splits each reference around the typed
 * prefix, sorts it and publishes a new collection, guarded by a shared version counter. Selecting
 * an item records an analytics event and closes the view with an AddProduct result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Receives a ProductsGuideSearchParameter when navigated to and returns an AddProduct result
    /// to the caller when it closes.
    /// </summary>
    public class ProductsGuideSearchViewModel : BaseNavigationViewModel<ProductsGuideSearchParameter, AddProduct>
    {
        #region Private Fields

        private readonly IProductGuideNodeRepository _productGuideNodeRepository;
        private readonly IMarketFeatureService _marketFeatureService;

        private ObservableCollection<ProductGuideSearchItemViewModel> _searchProducts;
        private string _searchText;
        private IProduct _productToOpen;
        private bool _isChangingProductRestricted;
        private ICommand _selectSearchItemCommand;
        /// <summary>
        /// Defaults to Product, so searches still query product nodes when no parameter was passed.
        /// </summary>
        private ProductGuideNodeType _productType = ProductGuideNodeType.Product;
        /// <summary>
        /// Each search increments this counter and publishes its list only if the counter still
        /// holds the value it took at the start.
        /// </summary>
        private int _searchVersion;

        #endregion

        #region Constructors

        public ProductsGuideSearchViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IProductGuideNodeRepository productGuideNodeRepository,
            IMarketFeatureService marketFeatureService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _productGuideNodeRepository = productGuideNodeRepository;
            _marketFeatureService = marketFeatureService;
        }

        #endregion

        #region Public Properties

        public ObservableCollection<ProductGuideSearchItemViewModel> SearchProducts
        {
            get => _searchProducts;
            set => SetProperty(ref _searchProducts, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);

                // The search runs on every keystroke without being awaited; only the most recently
                // started search updates the list.
                SearchProductsAsync(_searchText);
            }
        }

        public ICommand SelectSearchItemCommand
        {
            get => _selectSearchItemCommand;
            set => SetProperty(ref _selectSearchItemCommand, value);
        }

        #endregion

        #region Base Overrides

        /// <summary>
        /// A null parameter keeps the defaults: the Product node type, no product to open and no
        /// restriction.
        /// </summary>
        public override void Prepare(ProductsGuideSearchParameter parameter)
        {
            if (parameter != null)
            {
                _productType = parameter.ProductType;
                _productToOpen = parameter.ProductToOpen;
                _isChangingProductRestricted = parameter.IsChangingProductRestricted;
            }
        }

        public async override Task Initialize()
        {
            await base.Initialize();

            // Empty text skips the prefix filter, so the first list shows every node of the chosen
            // type, minus any market restriction.
            await SearchProductsAsync(string.Empty);
        }

        protected override void SetupCommands()
        {
            SelectSearchItemCommand = new MvxAsyncCommand<ProductGuideSearchItemViewModel>(OnSelectSearchItemCommandAsync, CanExecute);

            base.SetupCommands();
        }

        #endregion

        #region Command Implementations

        /// <summary>
        /// The selected item's Reference is the analytics value, and the caller receives its
        /// product id with ApplianceId 0 through Close.
        /// </summary>
        private async Task OnSelectSearchItemCommandAsync(ProductGuideSearchItemViewModel productGuideSearchItemViewModel)
        {
            AnalyticsService.TrackEvent("Guide", new Dictionary<string, string> { { "View", "Search"}, { "AddProduct", productGuideSearchItemViewModel.Reference} });

            await NavigationService.Close(this,
                new AddProduct
                {
                    ProductId = productGuideSearchItemViewModel.IdProduct,
                    ApplianceId = 0
                });
        }

        private async Task SearchProductsAsync(string searchText)
        {
            // Interlocked gives overlapping searches distinct versions. For example, searches for
            // "a" and then "ab" get 1 and 2, and if "a" finishes last, 1 no longer matches 2, so
            // its list is dropped.
            var version = Interlocked.Increment(ref _searchVersion);
            // The full list for the node type is loaded on every call and filtered in memory.
            // ConfigureAwait(false) lets the rest of the method continue off the caller's context.
            var products = await _productGuideNodeRepository.GetSearchListAsync(_productType).ConfigureAwait(false);

            // A null result clears the list instead of leaving the previous results visible.
            if (products == null)
            {
                if (version == Volatile.Read(ref _searchVersion))
                    SearchProducts = new ObservableCollection<ProductGuideSearchItemViewModel>();
                return;
            }

            // This flag controls whether local references are matched, displayed and used as a
            // secondary sort key.
            var isLocalReferenceUsed = _marketFeatureService.HasLocalReference;

            var loweredSearchText = searchText?.ToLower();

            // Only in these two markets, and only when the parameter restricts changing the
            // product, is the list narrowed to main incoming switch products.
            if (_marketFeatureService.IsNetherlandsMarket || _marketFeatureService.IsSwissMarket)
            {
                if (_isChangingProductRestricted)
                {
                    products = products.Where(product => product.IsMainIncomingSwitch).ToList();
                }
            }

            // Whitespace-only text counts as empty, so no filtering is done.
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                // The match is a case-insensitive prefix: "ab" matches reference "ABC12". A local
                // reference counts only when the market uses them, and a null one never matches.
                products = products.Where(product => product.Reference.ToLower().StartsWith(loweredSearchText, StringComparison.Ordinal) ||
                                                     (isLocalReferenceUsed && (product.LocalReference?.ToLower().StartsWith(loweredSearchText, StringComparison.Ordinal) ?? false)))
                                                     .ToList();
            }

            var productGuideSearchItems = new List<ProductGuideSearchItemViewModel>();

            foreach (var product in products)
            {
                var productGuideSearchItem = new ProductGuideSearchItemViewModel();
                
                productGuideSearchItem.IdProduct = product.Id;
                productGuideSearchItem.Reference = product.Reference;
                productGuideSearchItem.LocalReference = product.LocalReference;
                productGuideSearchItem.Description = product.SearchLabel;

                // The shown text joins both references, for example "ABC12 / X9", or uses the
                // reference alone.
                var localReferenceText = isLocalReferenceUsed ? $"{product.Reference} / {product.LocalReference}" : product.Reference;

                if (string.IsNullOrWhiteSpace(searchText))
                {
                    productGuideSearchItem.ReferencePart1 = localReferenceText;
                }
                else
                {
                    // Parts are cut from the original text, so its casing is kept. For example,
                    // "ab" against "ABC12 / X9" gives part 2 "AB" and part 3 "C12 / X9".
                    if (localReferenceText.ToLower().StartsWith(loweredSearchText, StringComparison.Ordinal))
                    {
                        productGuideSearchItem.ReferencePart2 = localReferenceText.Substring(0, loweredSearchText.Length);
                        productGuideSearchItem.ReferencePart3 = localReferenceText.Substring(loweredSearchText.Length);
                    }
                    else
                    {
                        // Here the match came from the local reference. With "x", this gives
                        // "ABC12 / ", "X" and "9".
                        productGuideSearchItem.ReferencePart1 = $"{product.Reference} / ";
                        productGuideSearchItem.ReferencePart2 = product.LocalReference.Substring(0, loweredSearchText.Length);
                        productGuideSearchItem.ReferencePart3 = product.LocalReference.Substring(loweredSearchText.Length);
                    }
                }

                productGuideSearchItems.Add(productGuideSearchItem);
            }

            // Items are sorted by Reference with the default string comparer, then by
            // LocalReference when local references are in use.
            var sortedProductGuideSearchItems = isLocalReferenceUsed
                ? productGuideSearchItems.OrderBy(item => item.Reference).ThenBy(item => item.LocalReference)
                : productGuideSearchItems.OrderBy(item => item.Reference);

            if (version == Volatile.Read(ref _searchVersion))
                SearchProducts = new ObservableCollection<ProductGuideSearchItemViewModel>(sortedProductGuideSearchItems);
        }

        #endregion
    }
}
