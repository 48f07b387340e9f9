/*
 * Builds the product list screens of the catalog and leaves search loading and navigation to
 * derived classes. Prepare reads the navigation parameter and picks one of two modes. Catalog mode
 * is either a category listing or the items tied to one product. Search mode covers search text,
 * several search texts or product ids. Initialize then calls LoadDataAsync, which fills Products
 * at once in catalog mode and hands search mode to LoadDataFromSearchTextAsync. In search mode,
 * protected helpers gather results into SearchProducts, and ItemThresholdReachedCommand pages
 * FilteredProducts into Products, with IsBusy keeping loads from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Services;
using System.Windows.Input;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels.Items;
using Message.Portable.Resources;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Infrastructure;
using RenroFen.Extensions;

namespace RenroFen.ViewModels.Catalog
{
    public abstract class ProductsBaseViewModel : BaseNavigationViewModel<ProductsParameter, EmptyResult>
    {
        /// <summary>
        /// Page size for GetProductsAsync(int): with 32 items already shown, it skips 32 and
        /// returns the next 16.
        /// </summary>
        private const int ConstantProductNumberByPage = 16;

        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IAccessoryRepository _accessoryRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly ISearchService _searchService;
        private readonly IValvovanProductFlagService _valvovanProductFlagService;
        private readonly IMarketFeatureService _marketFeatureService;
        private ObservableCollection<CatalogProductItemViewModel> _products;
        private IList<int> _productIds;
        private IList<string> _searchTexts;
        private ValvovanProductType _valvovanProductType;
        private bool _isBusy;
        /// <summary>
        /// Set only in catalog mode, and read only when ProductId is zero, to query that category's
        /// products.
        /// </summary>
        private int _parentCategoryId;
        /// <summary>
        /// Set to 1 on every appearance and to -1 once a page comes back empty.
        /// </summary>
        private int _itemThreshold;
        private int _productId;

        private ICommand _goToProductPageCommand;
        private ICommand _goToSearchProductPageCommand;
        private ICommand _itemThresholdReachedCommand;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        protected abstract Task GoToProductPageAsync(int productId);
        protected abstract Task GoToSearchProductPageAsync();
        protected abstract Task LoadDataFromSearchTextAsync();

        public string CategoryTitle { get; set; }

        public string SearchText { get; set; }

        public IList<string> SearchTexts
        {
            get { return _searchTexts; }
            set { SetProperty(ref _searchTexts, value); }
        }

        public IList<int> ProductIds
        {
            get { return _productIds; }
            set { SetProperty(ref _productIds, value); }
        }

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }

        public ObservableCollection<CatalogProductItemViewModel> Products
        {
            get { return _products; }
            set { SetProperty(ref _products, value); }
        }

        public int ProductId
        {
            get { return _productId; }
            set { SetProperty(ref _productId, value); }
        }

        public ValvovanProductType ValvovanProductType
        {
            get { return _valvovanProductType; }
            set { SetProperty(ref _valvovanProductType, value); }
        }

        public ICommand GoToProductPageCommand
        {
            get { return _goToProductPageCommand; }
            set { SetProperty(ref _goToProductPageCommand, value); }
        }

        public ICommand GoToSearchProductPageCommand
        {
            get { return _goToSearchProductPageCommand; }
            set { SetProperty(ref _goToSearchProductPageCommand, value); }
        }

        public ICommand ItemThresholdReachedCommand
        {
            get { return _itemThresholdReachedCommand; }
            set { SetProperty(ref _itemThresholdReachedCommand, value); }
        }

        /// <summary>
        /// Source list for paging; it starts empty, so GetProductsAsync(int) yields nothing until
        /// it is assigned.
        /// </summary>
        protected IEnumerable<ValvovanProduct> FilteredProducts { get; set; } = new List<ValvovanProduct>();
        /// <summary>
        /// The search helpers append to this list without creating it, so it must be assigned
        /// before they run.
        /// </summary>
        protected List<ValvovanProduct> SearchProducts { get; set; }
        /// <summary>
        /// Reads the market rule again on each access instead of caching it.
        /// </summary>
        protected bool ShouldUseProductShortDescription => _marketRuleRepository.GetMarketRule().UseProductShortDescription;
        /// <summary>
        /// True for category listings and search results, false for product-related lists. Flags
        /// are shown only when the market also has HasDeepValvovan.
        /// </summary>
        protected bool HasFlags { get; private set; }
        
        protected ProductsBaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IValvovanProductRepository valvovanProductRepository, IValvovanProductService valvovanProductService, IAccessoryRepository accessoryRepository, IMarketRuleRepository marketRuleRepository, ISearchService searchService, IValvovanProductFlagService valvovanProductFlagService, IMarketFeatureService marketFeatureService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;
            _accessoryRepository = accessoryRepository;
            _marketRuleRepository = marketRuleRepository;
            _searchService = searchService;
            _valvovanProductFlagService = valvovanProductFlagService;
            _marketFeatureService = marketFeatureService;
        }

        public override void Prepare(ProductsParameter productsParameter)
        {
            // Catalog mode applies when none of the three search inputs is present. LoadDataAsync
            // and ItemThresholdReachedAsync repeat this test on the properties set below, so the
            // three checks must change together.
            if (string.IsNullOrEmpty(productsParameter.SearchText) && !productsParameter.SearchTexts.IsNotEmpty() && !productsParameter.ProductIds.IsNotEmpty())
            {
                //We are coming from catalog
                _parentCategoryId = productsParameter.CategoryId;
                // A ProductId of zero means a plain category listing; any other value lists items
                // tied to that product, chosen by ValvovanProductType.
                if (productsParameter.ProductId == 0)
                {
                    CategoryTitle = productsParameter.CategoryName;   
                    HasFlags = true;
                }
                else
                {
                    HasFlags = false;
                    ProductId = productsParameter.ProductId;
                    ValvovanProductType = productsParameter.ValvovanProductType;
                    // An ValvovanProductType outside these four cases leaves CategoryTitle unset, and
                    // GetProductsByProductTypeAsync then yields an empty list.
                    switch(ValvovanProductType)
                    {
                        case ValvovanProductType.Accessory:
                            CategoryTitle= AppResources.ValvovanProductCompleteYourSystemTitle;
                            break;
                        case ValvovanProductType.RelatedProduct:
                            CategoryTitle = AppResources.ValvovanProductRelatedProductsTitle;
                            break;
                        case ValvovanProductType.MandatoryAccessory:
                            CategoryTitle = AppResources.ValvovanProductMandatoryAccessories;
                            break;
                        case ValvovanProductType.OptionalAccessory:
                            CategoryTitle = AppResources.ValvovanProductOptionalAccessories;
                            break;
                    }
                }
                return;
            } 
            
            // Search mode: the title is built from SearchText even when only SearchTexts or
            // ProductIds were passed.
            CategoryTitle = $"{AppResources.ProductsScreenSearchText} \"{productsParameter.SearchText}\"";
            SearchText = productsParameter.SearchText;
            ProductId = productsParameter.ProductId;
            ProductIds = productsParameter.ProductIds;            
            SearchTexts = productsParameter.SearchTexts;
            HasFlags = true;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The load runs once, at initialization; appearing again does not reload.
            await LoadDataAsync();
        }

        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // Resetting to 1 makes paging available again after an empty page set it to -1.
            ItemThreshold = 1;
        }

        protected override void SetupCommands()
        {
            // All three commands share the base class's CanExecute.
            GoToProductPageCommand = new MvxAsyncCommand<int>(GoToProductPageAsync, CanExecute);
            GoToSearchProductPageCommand = new MvxAsyncCommand(GoToSearchProductPageAsync, CanExecute); ;
            ItemThresholdReachedCommand = new MvxAsyncCommand(ItemThresholdReachedAsync, CanExecute); ;

            base.SetupCommands();
        }

        /// <summary>
        /// SearchTexts takes precedence: when it is non-null, SearchText is ignored. Each text is
        /// searched in turn and its results are appended, so a product matched by two texts is
        /// added twice.
        /// </summary>
        protected async Task LoadProductsBySearchTextAsync()
        {
            if (SearchTexts != null)
            {
                foreach (string text in SearchTexts)
                {
                    await GetProductsAsync(text);
                }
            }
            else if (SearchText != null)
            {
                await GetProductsAsync(SearchText);
            }
        }    

        /// <summary>
        /// Both inputs can apply: the single ProductId is appended first, then the ProductIds
        /// results sorted by Reference. ProductId zero or below is skipped.
        /// </summary>
        protected async Task LoadProductsByIdAsync()
        {
            if (ProductId > 0)
            {
                var productList = (await _valvovanProductRepository.GetProductsForMultipleIdAsync(new[] { ProductId })).ToList();
                if (productList.IsNotEmpty())
                {
                    SearchProducts.AddRange(productList);
                }
            } 
            if (ProductIds != null) 
            {
                var results = (await _valvovanProductRepository.GetProductsForMultipleIdAsync(ProductIds)).ToList();
                if (results.IsNotEmpty())
                {
                    SearchProducts.AddRange(results.OrderBy(p => p.Reference));
                }
            }            
        }
        
        /// <summary>
        /// lastIndex is the number of items already shown. The slice is wrapped in a completed
        /// task, and the LINQ query is evaluated only when the caller enumerates it.
        /// </summary>
        protected Task<IEnumerable<ValvovanProduct>> GetProductsAsync(int lastIndex = 0)
        {            
            return Task.FromResult(FilteredProducts.Skip(lastIndex).Take(ConstantProductNumberByPage));
        }

        private async Task GetProductsAsync(string searchText)
        {
            // The search service returns matches whose ItemId is then used to load the full
            // product records. With no match, nothing is added.
            var matchingProducts = await _searchService.SearchMultiMatchingProductsAsync(searchText);
            if (!matchingProducts.Any())
            {
                return;
            }
            var results = (await _valvovanProductRepository.GetProductsForMultipleIdAsync(matchingProducts.Select(product => product.ItemId))).ToList();
            if (results.Any())
            {
                SearchProducts.AddRange(results);
            }
        }

        private async Task LoadDataAsync()
        {
            // Same mode test as in Prepare, applied here to the properties Prepare filled in.
            if (string.IsNullOrEmpty(SearchText) && !SearchTexts.IsNotEmpty() && !ProductIds.IsNotEmpty())
            {
                // IsBusy stays true for the whole build, which also blocks
                // ItemThresholdReachedAsync while the list loads.
                IsBusy = true;
                var products = new ObservableCollection<CatalogProductItemViewModel>();
                List<ValvovanProduct> productList;

                IEnumerable<ValvovanProduct> resultProducts;
                if (ProductId == 0)
                {
                    resultProducts = await _valvovanProductRepository.GetOrderedProductsByCategoryIdAsync(_parentCategoryId);
                }
                else
                {
                    // A nonzero ProductId lists accessories or related products of that product,
                    // chosen by ValvovanProductType.
                    resultProducts = await GetProductsByProductTypeAsync();
                }

                // Keeps the first product of each Reference in repository order. For example, ids
                // 5 and 9 sharing Reference "A", returned in that order, leave only id 5.
                productList = resultProducts.GroupBy(product => product.Reference).Select(product => product.First()).ToList();

                foreach (var product in productList)
                {
                    // The short description is preferred whenever it is non-empty, regardless of
                    // ShouldUseProductShortDescription.
                    var item = new CatalogProductItemViewModel()
                    {
                        Id = product.Id,
                        Reference = product.Reference,
                        Description = string.IsNullOrEmpty(product.ShortDescription) ? product.Description : product.ShortDescription
                    };
                    // Images are awaited one product at a time, so load time grows with the list
                    // length.
                    item.ImageUrl = await _valvovanProductService.GetImageAsync(product.Id);
                    if (_marketFeatureService.HasDeepValvovan && HasFlags)
                    {
                        item.FlagText = GetFlagTextForProduct(product);
                        item.FlagType = product.FlagType;
                    }
                    products.Add(item);
                }
                // The filled collection is assigned in one step, so bindings see a single property
                // change instead of one event per item.
                Products = products;

                IsBusy = false;
            }
            else
            {
                // Search mode: the derived class fills SearchProducts and FilteredProducts and
                // sets up Products.
                await LoadDataFromSearchTextAsync();
            }
        }

        protected string GetFlagTextForProduct(ValvovanProduct product)
        {
            // Outside the flag's validity window, the item gets an empty flag text, but the caller
            // still copies FlagType.
            if (!_valvovanProductFlagService.IsFlagValid(product.FlagValidFrom, product.FlagValidUntil))
            {
                return string.Empty;
            }
            return _valvovanProductFlagService.GetFlagText(product.FlagType);
        }

        private async Task<IEnumerable<ValvovanProduct>> GetProductsByProductTypeAsync()
        {
            IEnumerable<ValvovanProduct> productList;
            switch (ValvovanProductType)
            {
                case ValvovanProductType.Accessory:
                    // The three accessory cases map accessory links to ReferencedProductId and
                    // load those products. The repository lookups happen synchronously before the
                    // async product fetch.
                    var accessoryProducts = _accessoryRepository.GetProductAccessories(ProductId);
                    productList = await _valvovanProductRepository.GetProductsForMultipleIdAsync(accessoryProducts.Select(accessory => accessory.ReferencedProductId));
                    break;
                case ValvovanProductType.RelatedProduct:
                    productList = await _valvovanProductRepository.GetRelatedProductsAsync(ProductId);
                    break;
                case ValvovanProductType.MandatoryAccessory:
                    var mandatoryAccessoryProducts = _accessoryRepository.GetMandatoryProductAccessories(ProductId);
                    productList = await _valvovanProductRepository.GetProductsForMultipleIdAsync(mandatoryAccessoryProducts.Select(accessory => accessory.ReferencedProductId));
                    break;
                case ValvovanProductType.OptionalAccessory:
                    var optionalAccessoryProducts = _accessoryRepository.GetOptionalProductAccessories(ProductId);
                    productList = await _valvovanProductRepository.GetProductsForMultipleIdAsync(optionalAccessoryProducts.Select(accessory => accessory.ReferencedProductId));
                    break;
                // Any other type yields an empty list, so the screen shows no items.
                default:
                    productList = new List<ValvovanProduct>();
                    break;
            }
            return productList;
        }

        private async Task ItemThresholdReachedAsync()
        {
            // && binds tighter than ||, so this returns when busy or when in catalog mode. Only
            // search results are paged, while catalog lists arrive whole from LoadDataAsync.
            if (IsBusy || string.IsNullOrEmpty(SearchText) && !SearchTexts.IsNotEmpty() && !ProductIds.IsNotEmpty()) return;
            IsBusy = true;
            // The offset is the current item count: with 16 shown, this loads items 16 to 31 of
            // FilteredProducts. Products must already be assigned.
            var filteredProducts = (await GetProductsAsync(Products.Count))?.ToList();
            if (filteredProducts != null)
            {
                foreach (var product in filteredProducts)
                {
                    var item = new CatalogProductItemViewModel()
                    {
                        Id = product.Id,
                        Reference = product.Reference,
                        Description = string.IsNullOrEmpty(product.ShortDescription) ? product.Description : product.ShortDescription
                    };
                    item.ImageUrl = await _valvovanProductService.GetImageAsync(product.Id);
                    if (_marketFeatureService.HasDeepValvovan && HasFlags)
                    {
                        item.FlagText = GetFlagTextForProduct(product);
                        item.FlagType = product.FlagType;
                    }
                    Products.Add(item);
                }
                // An empty page means FilteredProducts is used up, so ItemThreshold becomes -1
                // until the next ViewAppearing resets it.
                if (!filteredProducts.Any())
                {
                    ItemThreshold = -1;
                    IsBusy = false;
                    return;
                }
            }
            IsBusy = false;
        }             
    }
}
