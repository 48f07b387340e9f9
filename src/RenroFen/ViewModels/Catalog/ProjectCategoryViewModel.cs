/*
 * One level of a project category tree. It lists the subcategories passed in and sends each tap to
 * a deeper category level, a product list or a single product page. Prepare copies the root view
 * model and tab type from the parameter, and every navigation passes both along. That lets
 * GotoProductsListPageAsync pop back to the same root through a presentation hint, however many
 * levels deep the user has gone.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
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

namespace RenroFen.ViewModels.Catalog
{
    public class ProjectCategoryViewModel : BaseNavigationViewModel<CategoryParameter, EmptyResult>
    {
        private readonly ICategoryRepository                _categoryRepository;
        private readonly IValvovanProductRepository             _valvovanProductRepository;

        /// <summary>
        /// Both fields are set in Prepare and forwarded unchanged to every page opened from here.
        /// </summary>
        private MvxViewModel                                _rootViewModel;
        private ProjectProductListTabType                   _tabType;

        private ObservableCollection<CategoryItemViewModel> _categories;
        /// <summary>
        /// Assigned only right before it is sent to ChangePresentation.
        /// </summary>
        private PopToViewModelPresentationHint              _popToViewModelPresentationHint;

        private ICommand                                    _goToProductPageCommand;
        private ICommand                                    _goToCategoryPageCommand;
        private ICommand                                    _gotoProductsListCommand;

        public ProjectCategoryViewModel(IMvxLogProvider logProvider,
                                 IMvxNavigationService navigationService,
                                 IUserDialogs userDialogs,
                                 IAnalyticsService analyticsService,
                                 ICategoryRepository categoryRepository,
                                 IValvovanProductRepository valvovanProductRepository)
                                : base(logProvider,
                                       navigationService,
                                       userDialogs,
                                       analyticsService)
        {
            _categoryRepository = categoryRepository;
            _valvovanProductRepository = valvovanProductRepository;
        }

        #region Properties

        /// <summary>
        /// This is a plain auto-property with no change notification, so it must be set in Prepare
        /// before the view binds to it.
        /// </summary>
        public string CategoryTitle { get; set; }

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

        public ICommand GoToCategoryPageCommand
        {
            get => _goToCategoryPageCommand;
            set => SetProperty(ref _goToCategoryPageCommand, value);
        }

        public ICommand GotoProductsListCommand
        {
            get => _gotoProductsListCommand;
            set => SetProperty(ref _gotoProductsListCommand, value);
        }

        #endregion

        /// <summary>
        /// Copies the title, root view model and tab type from the parameter, and builds the
        /// visible category rows from its subcategories.
        /// </summary>
        public override void Prepare(CategoryParameter categoryParameter)
        {
            CategoryTitle = categoryParameter.CategoryName;

            // Subcategories are mapped first and then filtered: rows with a null or empty name, or
            // with zero or fewer products, are dropped. A subcategory with ProductsNumber 0 never
            // appears.
            Categories = new ObservableCollection<CategoryItemViewModel>
            (
                categoryParameter.SubCategories.Select(category => new CategoryItemViewModel
                {
                    Id = category.Id,
                    Name = category.Name,
                    ProductsNumber = category.ProductsNumber
                })
                .Where(category => !string.IsNullOrEmpty(category.Name))
                .Where(category => category.ProductsNumber > 0)
            );

            _rootViewModel = categoryParameter.ViewModel;
            _tabType = categoryParameter.TabType;
        }

        #region Protected Methods

        protected override void SetupCommands()
        {
            GoToCategoryPageCommand = new MvxAsyncCommand<CategoryItemViewModel>(GoToCategoryPageAsync, CanExecute);
            GoToProductPageCommand = new MvxAsyncCommand<int>(GoToProductPageAsync, CanExecute);
            GotoProductsListCommand = new MvxAsyncCommand(GotoProductsListPageAsync, CanExecute);

            base.SetupCommands();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Chooses the next page from the category's product count and whether it has
        /// subcategories. The subcategories are fetched first because every branch needs them.
        /// </summary>
        private async Task GoToCategoryPageAsync(CategoryItemViewModel category)
        {
            var subcategories = await _categoryRepository.GetSubCategoriesByParentIdAsync(category.Id);

            // A count of exactly one opens a deeper category level when subcategories exist;
            // otherwise it goes straight to the first product in the category, skipping the list
            // page.
            if (category.ProductsNumber == 1)
            {
                if (subcategories.Any())
                {
                    var parameters = new CategoryParameter
                    {
                        Id            = category.Id,
                        CategoryName  = category.Name,
                        SubCategories = subcategories,
                        TabType       = _tabType,
                        ViewModel     = _rootViewModel
                    };

                    await NavigationService.Navigate<ProjectCategoryViewModel, CategoryParameter, EmptyResult>(parameters);
                }
                else
                {
                    var valvovanProduct = (await _valvovanProductRepository.GetByCategoryIdAsync(category.Id)).FirstOrDefault();

                    await GoToProductPageAsync(valvovanProduct.Id);
                }
            }
            else if (!subcategories.Any())
            {
                // Any count other than one, with no subcategories, opens the project product list
                // for this category.
                var parameters = new ProductsParameter
                {
                    CategoryId   = category.Id,
                    CategoryName = category.Name,
                    ViewModel    = _rootViewModel,
                    TabType      = _tabType
                };

                await NavigationService.Navigate<ProjectProductsViewModel, ProductsParameter, EmptyResult>(parameters);
            }
            else
            {
                // Any count other than one, with subcategories, opens another level of this same
                // page. The root and tab type are passed down so the chain can still pop back to
                // the root.
                var parameters = new CategoryParameter
                {
                    Id            = category.Id,
                    CategoryName  = category.Name,
                    SubCategories = subcategories,
                    ViewModel     = _rootViewModel,
                    TabType       = _tabType
                };

                await NavigationService.Navigate<ProjectCategoryViewModel, CategoryParameter, EmptyResult>(parameters);
            }
        }

        /// <summary>
        /// Opens the project product page with the root and tab type. The ValvovanProductResult it
        /// returns is awaited but not used.
        /// </summary>
        private async Task GoToProductPageAsync(int productId)
        {
            var productParameter = new ValvovanProductParameter
            {
                Id        = productId,
                ViewModel = _rootViewModel,
                TabType   = _tabType
            };

            await NavigationService.Navigate<ValvovanProjectProductViewModel, ValvovanProductParameter, ValvovanProductResult>(productParameter);
        }

        private async Task GotoProductsListPageAsync()
        {
            // The hint carries the root view model and tab type so the presentation layer can pop
            // back to that root in the right tab.
            _popToViewModelPresentationHint = new PopToViewModelPresentationHint
            {
                ViewModel = _rootViewModel,
                TabType   = _tabType
            };

            await NavigationService.ChangePresentation(_popToViewModelPresentationHint);
        }
        #endregion
    }
}
