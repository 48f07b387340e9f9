/*
 * Shows the starting point for adding a product to a project. It lists the top categories with
 * their subcategories and the products the user last viewed, and navigates to category, product
 * list, product or search pages. The parameter stored in Prepare supplies the ViewModel and
 * TabType that every navigation passes on, so the commands rely on Prepare having run. Each time
 * the view appears, ViewAppearing reloads categories from the category repository and recent
 * products from the option service's id list, replacing the bound collections rather than editing
 * them. GoToCategoryPageAsync picks the next page from the category's product count and whether it
 * has subcategories.
 */
using System.Collections.ObjectModel;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects
{
    public class AddProductToProjectViewModel : BaseNavigationViewModel<AddProductToProjectParameter, EmptyResult>
    {
        #region Fields

        private readonly ICategoryRepository _categoryRepository;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IOptionService _optionService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        private ObservableCollection<CatalogProductItemViewModel> _lastViewedProducts;
        private ObservableCollection<CategoryItemViewModel> _categories;
        /// <summary>
        /// Set in Prepare; its ViewModel and TabType are copied into every navigation parameter
        /// this class builds.
        /// </summary>
        private AddProductToProjectParameter _addProductToProjectParameter;
        /// <summary>
        /// Only ever set to true in this class, in ViewAppearing.
        /// </summary>
        private bool _isLastCatalogDownloaded;
        private bool _hasDeepFeature;
        private bool _isImageDisplayed;
        private ICommand _goToProductPageCommand;
        private ICommand _goToCategoryPageCommand;
        private ICommand _goToSearchProductPageCommand;

        #endregion  

        public AddProductToProjectViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            ICategoryRepository categoryRepository,
            IValvovanProductRepository valvovanProductRepository,
            IValvovanProductService valvovanProductService,
            IOptionService optionService,
            IDataPackageService dataPackageService,
            IMarketRuleRepository marketRuleRepository,
            IMarketFeatureService marketFeatureService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _categoryRepository = categoryRepository;
            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;
            _optionService = optionService;
            _dataPackageService = dataPackageService;
            _marketRuleRepository = marketRuleRepository;
            _marketFeatureService = marketFeatureService;
        }

        #region Commands and properties

        public ObservableCollection<CatalogProductItemViewModel> LastViewedProducts
        {
            get => _lastViewedProducts;
            set => SetProperty(ref _lastViewedProducts, value);
        }

        public ObservableCollection<CategoryItemViewModel> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        public ICommand GoToProductPageCommand
        {
            get => _goToProductPageCommand;
            set => SetProperty(ref _goToProductPageCommand, value);
        }
        public bool IsLastCatalogDownloaded
        {
            get => _isLastCatalogDownloaded;
            set => SetProperty(ref _isLastCatalogDownloaded, value);
        }

        public bool HasDeepFeature
        {
            get => _hasDeepFeature;
            set => SetProperty(ref _hasDeepFeature, value);
        }

        public bool IsImageDisplayed
        {
            get => _isImageDisplayed;
            set => SetProperty(ref _isImageDisplayed, value);
        }

        public ICommand GoToCategoryPageCommand
        {
            get => _goToCategoryPageCommand;
            set => SetProperty(ref _goToCategoryPageCommand, value);
        }

        public ICommand GoToSearchProductPageCommand
        {
            get => _goToSearchProductPageCommand;
            set => SetProperty(ref _goToSearchProductPageCommand, value);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Only stores the parameter; nothing is loaded until the view appears.
        /// </summary>
        public override void Prepare(AddProductToProjectParameter parameter)
        {
            _addProductToProjectParameter = parameter;
        }

        /// <summary>
        /// Being async void, exceptions from the awaited loads are not returned to the caller; the
        /// early return keeps a closed page from reloading.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // IsImageDisplayed needs both the deep feature and the deep Valvovan flag; for example
            // HasDeepFeature true with HasDeepValvovan false gives no images.
            HasDeepFeature = _marketFeatureService.HasDeepFeature;
            IsImageDisplayed = HasDeepFeature && _marketFeatureService.HasDeepValvovan;

            // Compared with true so that only a true result sets the flag; a false result leaves
            // whatever value it already had.
            if (await _dataPackageService.IsLastCatalogDownloadedAsync() == true)
            {
                IsLastCatalogDownloaded = true;
            }

            var categoriesList = await _categoryRepository.GetTopCategoriesAsync();

            // With no top categories, Categories keeps its old value and the market rule is not
            // read.
            if (categoriesList != null && categoriesList.Any())
            {
                var marketRule = _marketRuleRepository.GetMarketRule();
                var baseImageUrl = marketRule.ImageBaseUrl;

                // Only top categories get an image, built by appending the category's Image to the
                // market rule's base URL.
                var categories = new ObservableCollection<CategoryItemViewModel>(categoriesList.Select(category =>
                new CategoryItemViewModel
                {
                    Id = category.Id,
                    Name = category.Name,
                    Image = baseImageUrl + category.Image,
                    ProductsNumber = category.ProductsNumber
                }));

                // Subcategories are fetched with one awaited call per top category, in order.
                foreach (var category in categories)
                {
                    var subcategoriesList =
                        await _categoryRepository.GetSubCategoriesByParentIdAsync(category.Id);

                    if (subcategoriesList != null && subcategoriesList.Any())
                    {
                        // Subcategories carry no image, and those with a null or empty name are
                        // dropped after projection; if all of them are dropped, the category still
                        // gets an empty list.
                        var subcategories = new ObservableCollection<CategoryItemViewModel>(
                            subcategoriesList.Select(categoryObject => new CategoryItemViewModel
                            {
                                Id = categoryObject.Id,
                                Name = categoryObject.Name,
                                ProductsNumber = categoryObject.ProductsNumber
                            }).Where(item => !item.Name.IsNullOrEmpty()));

                        category.ExpandableCategoryContentList = subcategories;
                    }
                }
                // Assigned once, after every subcategory list is attached, so the view sees the
                // whole tree in one change.
                Categories = categories;
            }

            // The ids come from the option service; when there are none, LastViewedProducts is not
            // replaced.
            var productIds = _optionService.GetLastVisitedProjectProducts();

            if (productIds != null && productIds.Any())
            {
                var products = new ObservableCollection<CatalogProductItemViewModel>();

                var valvovanProducts = (await _valvovanProductRepository.GetLastVisitedProductsForMultipleIdAsync(productIds)).ToList();

                foreach (var valvovanProduct in valvovanProducts)
                {
                    // Null entries returned by the repository are skipped.
                    if (valvovanProduct != null)
                    {
                        // The short description is used when present, otherwise the full
                        // description; each image is awaited in turn, so products are built one
                        // after another.
                        products.Add(new CatalogProductItemViewModel
                        {
                            Id = valvovanProduct.Id,
                            Reference = valvovanProduct.Reference,
                            Description = string.IsNullOrEmpty(valvovanProduct.ShortDescription) ? valvovanProduct.Description : valvovanProduct.ShortDescription,
                            ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id)
                        });
                    }
                }

                LastViewedProducts = products;
            }
        }

        protected override void SetupCommands()
        {
            // Product navigation takes an int id and category navigation a CategoryItemViewModel;
            // all three commands use only the base CanExecute.
            GoToProductPageCommand = new MvxAsyncCommand<int>(
                GoToProductPageAsync,
                CanExecute);

            GoToCategoryPageCommand = new MvxAsyncCommand<CategoryItemViewModel>(
                GoToCategoryPageAsync,
                CanExecute);

            GoToSearchProductPageCommand = new MvxAsyncCommand(
                GoToSearchProductPageAsync,
                CanExecute);

            base.SetupCommands();
        }

        private async Task GoToProductPageAsync(int productId)
        {
            var parameter = new ValvovanProductParameter
            {
                Id = productId,
                ViewModel = _addProductToProjectParameter.ViewModel,
                TabType = _addProductToProjectParameter.TabType
            };

            await NavigationService.Navigate<ValvovanProjectProductViewModel, ValvovanProductParameter, ValvovanProductResult>(parameter);
        }

        /// <summary>
        /// Subcategories are fetched again here rather than read from
        /// ExpandableCategoryContentList, and are passed on to the category page.
        /// </summary>
        private async Task GoToCategoryPageAsync(CategoryItemViewModel category)
        {
            var subCategoriesResult = await _categoryRepository.GetSubCategoriesByParentIdAsync(category.Id);

            // A category with exactly one product that also has subcategories still opens the
            // category page; with no subcategories it goes straight to that product's page.
            if (category.ProductsNumber == 1)
            {
                if (subCategoriesResult.Any())
                {
                    var parameter = new CategoryParameter
                    {
                        Id = category.Id,
                        CategoryName = category.Name,
                        SubCategories = subCategoriesResult,
                        ViewModel = _addProductToProjectParameter.ViewModel,
                        TabType = _addProductToProjectParameter.TabType
                    };

                    await NavigationService.Navigate<ProjectCategoryViewModel, CategoryParameter, EmptyResult>(parameter);
                }
                else
                {
                    // Takes the category's first product as its single one and reuses
                    // GoToProductPageAsync for it.
                    var products = await _valvovanProductRepository.GetByCategoryIdAsync(category.Id);
                    var singleProduct = products.FirstOrDefault();
                    await GoToProductPageAsync(singleProduct.Id);
                }
            }
            else
            {
                // Any product count other than one with no subcategories shows the category's
                // product list; otherwise the category page opens with its subcategories.
                if (!subCategoriesResult.Any())
                {
                    var parameter = new ProductsParameter
                    {
                        CategoryId = category.Id,
                        CategoryName = category.Name,
                        ViewModel = _addProductToProjectParameter.ViewModel,
                        TabType = _addProductToProjectParameter.TabType
                    };
                    await NavigationService.Navigate<ProjectProductsViewModel, ProductsParameter, EmptyResult>(parameter);
                }
                else
                {
                    var parameter = new CategoryParameter
                    {
                        Id = category.Id,
                        CategoryName = category.Name,
                        SubCategories = subCategoriesResult,
                        ViewModel = _addProductToProjectParameter.ViewModel,
                        TabType = _addProductToProjectParameter.TabType
                    };

                    await NavigationService.Navigate<ProjectCategoryViewModel, CategoryParameter, EmptyResult>(parameter);
                }
            }
        }

        /// <summary>
        /// Search opens with only the forwarded ViewModel and TabType.
        /// </summary>
        private async Task GoToSearchProductPageAsync()
        {
            var parameter = new ProjectProductSearchParameter
            {
                ViewModel = _addProductToProjectParameter.ViewModel,
                TabType = _addProductToProjectParameter.TabType
            };
            await NavigationService.Navigate<ProjectProductSearchViewModel, ProjectProductSearchParameter, EmptyResult>(parameter);
        }

        #endregion
    }
}
