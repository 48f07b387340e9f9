/*
 * Prepare fills the list from subcategories the caller already loaded, so the first level needs no
 * repository call. A tap on a category runs GoToCategoryPageAsync, which fetches that category's
 * children and opens one of three pages: another CategoryViewModel one level deeper, the product
 * list, or a single product through GoToProductPageAsync. The three commands are created in
 * SetupCommands and share the base CanExecute guard. Categories stays null until Prepare has run.
 */
using System.Linq;
using System.Collections.ObjectModel;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using Acr.UserDialogs;
using MvvmCross.Logging;
using RenroFen.Services;
using RenroFen.Results;
using DataLayer.Valvovan.Catalog;
using RenroFen.Attributes;
using System.Windows.Input;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// Shows one level of subcategories and sends each tap to a deeper category list, a product
    /// list, or a single product.
    /// </summary>
    [TabType(TabType = TabType.Catalog)]
    public class CategoryViewModel : BaseNavigationViewModel<CategoryParameter, EmptyResult>
    {
        /// <summary>
        /// Used only when a category is tapped: the category repository for the child lookup, and
        /// the product repository only for the single-product shortcut.
        /// </summary>
        private readonly ICategoryRepository _categoryRepository;
        private readonly IValvovanProductRepository _valvovanProductRepository;

        private ObservableCollection<CategoryItemViewModel> _categories;
        private ICommand _goToProductPageCommand;
        private ICommand _goToCategoryPageCommand;
        private ICommand _goToSearchProductPageCommand;

        public CategoryViewModel(IMvxLogProvider logProvider,
                                 IMvxNavigationService navigationService,
                                 IUserDialogs userDialogs,
                                 IAnalyticsService analyticsService,
                                 ICategoryRepository categoryRepository,
                                 IValvovanProductRepository valvovanProductRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _categoryRepository = categoryRepository;
            _valvovanProductRepository = valvovanProductRepository;
        }

        /// <summary>
        /// Unlike the other properties, this raises no change notification, so it is only read
        /// correctly if it is set in Prepare before the view binds.
        /// </summary>
        public string CategoryTitle
        {
            get; set;
        }

        /// <summary>
        /// SetProperty raises a notification only when the whole collection is replaced; adding
        /// items to it is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CategoryItemViewModel> Categories
        {
            get
            {
                return _categories;
            }
            set
            {
                SetProperty(ref _categories, value);
            }
        }

        public ICommand GoToProductPageCommand
        {
            get
            {
                return _goToProductPageCommand;
            }
            set
            {
                SetProperty(ref _goToProductPageCommand, value);
            }
        }

        public ICommand GoToCategoryPageCommand
        {
            get
            {
                return _goToCategoryPageCommand;
            }
            set
            {
                SetProperty(ref _goToCategoryPageCommand, value);
            }
        }

        public ICommand GoToSearchProductPageCommand
        {
            get
            {
                return _goToSearchProductPageCommand;
            }
            set
            {
                SetProperty(ref _goToSearchProductPageCommand, value);
            }
        }

        /// <summary>
        /// Worked example: subcategories named A, B, C and an unnamed one, with counts 3, 0, null
        /// and 2, give a list holding only A, in its original order.
        /// </summary>
        public override void Prepare(CategoryParameter categoryParameter)
        {
            CategoryTitle = categoryParameter.CategoryName;

            // Only subcategories with a non-empty name and at least one product are listed; a null
            // product count is dropped as well.
            Categories = new ObservableCollection<CategoryItemViewModel>(categoryParameter
            .SubCategories
            .Select(category => new CategoryItemViewModel()
            {
                Id = category.Id,
                Name = category.Name,
                ProductsNumber = category.ProductsNumber
            })
            .Where(category => !string.IsNullOrEmpty(category.Name))
            .Where(category => category.ProductsNumber != null && category.ProductsNumber > 0));
        }

        /// <summary>
        /// Every command uses the same CanExecute guard from the base class, and the base setup
        /// runs after these assignments.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToCategoryPageCommand = new MvxAsyncCommand<CategoryItemViewModel>(GoToCategoryPageAsync, CanExecute);
            // This command takes a product id directly, not an item, so a binding must pass the
            // int.
            GoToProductPageCommand = new MvxAsyncCommand<int>(GoToProductPageAsync, CanExecute );
            GoToSearchProductPageCommand = new MvxAsyncCommand(GoToSearchProductPageAsync, CanExecute );
            base.SetupCommands();
        }

        /// <summary>
        /// The product count and whether the category has children decide where a tap goes, so the
        /// subcategory lookup is done first.
        /// </summary>
        private async Task GoToCategoryPageAsync(CategoryItemViewModel category)
        {
            // Worked examples: a count of 5 with no children opens the product list, 5 with
            // children opens another category level, and 1 with no children opens the product
            // itself.
            var subCategories = await _categoryRepository.GetSubCategoriesByParentIdAsync(category.Id);

            // When there is exactly one product but also child categories, the tree is still
            // shown, because the product may sit deeper down.
            if (category.ProductsNumber == 1)
            {
                if (subCategories.Any())
                {
                    await NavigationService.Navigate<CategoryViewModel, CategoryParameter, EmptyResult>(new CategoryParameter
                    {
                        Id = category.Id,
                        CategoryName = category.Name,
                        SubCategories = subCategories
                    });
                }
                else
                {
                    // When there is one product and no children, the category list is skipped and
                    // the product opens directly. This expects the repository to return at least
                    // one product; a null result would throw here.
                    var valvovanProduct = (await _valvovanProductRepository.GetByCategoryIdAsync(category.Id)).FirstOrDefault();
                    await GoToProductPageAsync(valvovanProduct.Id);
                }
            }
            else if (!subCategories.Any())
            {
                // With no child categories and more than one product, the products are listed for
                // this category id. Prepare keeps only counts above zero, so a tapped item never
                // has a count of zero.
                await NavigationService.Navigate<ProductsViewModel, ProductsParameter, EmptyResult>(new ProductsParameter
                {
                    CategoryId = category.Id,
                    CategoryName = category.Name
                });
            }
            else
            {
                // Pushes a new instance of this view model and passes in the children already
                // fetched, so its Prepare does not query again.
                await NavigationService.Navigate<CategoryViewModel, CategoryParameter, EmptyResult>(new CategoryParameter
                {
                    Id = category.Id,
                    CategoryName = category.Name,
                    SubCategories = subCategories
                });
            }
        }

        /// <summary>
        /// Shared by the product command and the single-product shortcut above; only the id is
        /// sent, and the product page loads the rest.
        /// </summary>
        private async Task GoToProductPageAsync(int productId)
        {
            var productParameter = new ValvovanProductParameter()
            {
                Id = productId
            };

            await NavigationService.Navigate<ValvovanProductViewModel, ValvovanProductParameter, EmptyResult>(productParameter);
        }

        private async Task GoToSearchProductPageAsync()
        {
            // Opens the search page with no parameter and gets nothing back.
            await NavigationService.Navigate<ProductSearchViewModel, EmptyResult>();
        }
    }
}
