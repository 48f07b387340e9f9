/*
 * Shows the list of project products found for a search and navigates from it. Prepare keeps the
 * root view model and tab type from ProductsParameter. Every navigation out of this page reuses
 * them: opening a product detail, returning to search, or popping back to the root through a
 * presentation hint. LoadDataFromSearchTextAsync rebuilds SearchProducts from the base id and text
 * loaders and keeps one product per reference. It then turns the batch from GetProductsAsync into
 * item view models with category, image and, when enabled, flag data.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Hints;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.Catalog
{
    public class ProjectProductsViewModel : ProductsBaseViewModel
    {
        #region private properties
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IMarketFeatureService _marketFeatureService;
        /// <summary>
        /// Rebuilt on each GoToProductsListPageAsync call and kept in this field.
        /// </summary>
        private PopToViewModelPresentationHint _popToViewModelPresentationHint;

        /// <summary>
        /// Set in Prepare; handed to every detail and search navigation and to the pop hint.
        /// </summary>
        private MvxViewModel _rootViewModel;

        private ProjectProductListTabType _tabType;

        private ICommand _goToProductsListCommand;
        #endregion

        public ProjectProductsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService,
            IValvovanProductRepository valvovanProductRepository, IValvovanProductService valvovanProductService,
            IAccessoryRepository accessoryRepository, IMarketRuleRepository marketRuleRepository, ISearchService searchService, IValvovanProductFlagService valvovanProductFlagService, IMarketFeatureService marketFeatureService) : base(logProvider, navigationService, userDialogs, analyticsService, valvovanProductRepository, valvovanProductService, accessoryRepository, marketRuleRepository, searchService, valvovanProductFlagService, marketFeatureService)
        {
            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;
            _marketFeatureService = marketFeatureService;
        }

        #region Public properties
        public ICommand GoToProductsListCommand
        {
            get => _goToProductsListCommand;
            set => SetProperty(ref _goToProductsListCommand, value);
        }
        #endregion

        #region Override methods
        public override void Prepare(ProductsParameter productsParameter)
        {
            // The base handles the parameter first, then both navigation fields are copied from
            // it.
            base.Prepare(productsParameter);
            _rootViewModel = productsParameter.ViewModel;
            _tabType = productsParameter.TabType;
        }

        protected override void SetupCommands()
        {
            // Created before base.SetupCommands runs and enabled through the base CanExecute.
            GoToProductsListCommand = new MvxAsyncCommand(() => GoToProductsListPageAsync(), () => CanExecute());
            base.SetupCommands();
        }

        protected override async Task GoToProductPageAsync(int productId)
        {
            ValvovanProductParameter productParemeter = new()
            {
                Id = productId,
                ViewModel = _rootViewModel,
                TabType = _tabType
            };
            var result = await NavigationService.Navigate<ValvovanProjectProductViewModel, ValvovanProductParameter, ValvovanProductResult>(productParemeter);

            // A CloseAndGoToSearch result makes this list close itself after a 50 ms wait,
            // matching the search page's handling.
            if (result != null && result.CloseAndGoToSearch)
            {
                await Task.Delay(50);
                await this.NavigationService.Close(this);
            }
        }

        protected override async Task GoToSearchProductPageAsync()
        {
            // Only the root view model is set on this parameter; its tab type is left unset.
            var parameters = new ProjectProductSearchParameter
            {
                ViewModel = _rootViewModel
            };

            await NavigationService.Navigate<ProjectProductSearchViewModel, ProjectProductSearchParameter, EmptyResult>(parameters);
        }

        protected override async Task LoadDataFromSearchTextAsync()
        {
            // IsBusy brackets the whole load and is cleared only after Products is assigned.
            IsBusy = true;

            // Resetting first means the two loaders below, run in this order, start from an empty
            // list.
            SearchProducts = new List<DataLayer.Valvovan.Catalog.ValvovanProduct>();

            await LoadProductsByIdAsync();
            await LoadProductsBySearchTextAsync();

            // Keeps one product per Reference, choosing the one whose ShortDescription or
            // Description (per ShouldUseProductShortDescription) sorts highest; the default string
            // comparer ranks null lowest. Example: two products with Reference "X" and short
            // descriptions null and "Valve" leave only the "Valve" one.
            FilteredProducts = ShouldUseProductShortDescription
                ? SearchProducts
                    .GroupBy(product => product.Reference)
                    .Select(group => group.OrderByDescending(item => item.ShortDescription).First())
                : SearchProducts
                    .GroupBy(product => product.Reference)
                    .Select(group => group.OrderByDescending(item => item.Description).First());

            // Sets the base threshold to 1 before requesting the batch that starts at index 0.
            ItemThreshold = 1;

            var productsToAdd = new System.Collections.ObjectModel.ObservableCollection<CatalogProductItemViewModel>();

            var products = await GetProductsAsync(lastIndex: 0);

            foreach (var product in products)
            {
                // Category and image are awaited per product, one at a time, in the order
                // GetProductsAsync returned them.
                var categoryId = await _valvovanProductRepository.GetCategoryByProductAsync(product);

                CatalogProductItemViewModel catalogProductItem = new CatalogProductItemViewModel
                {
                    Id = product.Id,
                    CategoryId = categoryId,
                    Reference = product.Reference,
                    Description = string.IsNullOrEmpty(product.ShortDescription) ? product.Description : product.ShortDescription,
                    ImageUrl = await _valvovanProductService.GetImageAsync(product.Id)
                };

                // Flag text and type are filled only when the market has the deep feature and the
                // base HasFlags is true; otherwise they keep their defaults.
                if (_marketFeatureService.HasDeepValvovan && HasFlags)
                {
                    catalogProductItem.FlagText = this.GetFlagTextForProduct(product);
                    catalogProductItem.FlagType = product.FlagType;
                }

                productsToAdd.Add(catalogProductItem);
            }

            // A new collection replaces any earlier list in one change.
            Products = productsToAdd;

            IsBusy = false;
        }
        #endregion
        private async Task GoToProductsListPageAsync()
        {
            // Asks the presenter, through a hint carrying the root view model and tab type, to
            // change presentation instead of opening a new view model.
            _popToViewModelPresentationHint = new PopToViewModelPresentationHint
            {
                ViewModel = _rootViewModel,
                TabType = _tabType
            };

            await NavigationService.ChangePresentation(_popToViewModelPresentationHint);
        }
    }
}
