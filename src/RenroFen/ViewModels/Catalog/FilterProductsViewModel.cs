/*
 * Turns a list of found products into a checklist of categories and keeps a "see results" message
 * in step with the ticked ones. Prepare must run first, storing the products and any earlier
 * selection. ViewAppearing groups the products by category, ticks categories whose Id was selected
 * before, and builds Categories. Ticking, unticking and clearing all go through
 * UpdateResultsMessage, which merges the references of ticked categories into the shared
 * _distinctReferences list and sets TotalCount from its size. SeeResultsCommand closes the screen
 * and returns the ticked categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// Receives the products and earlier selection through FilterProductsParameter, and hands back
    /// the ticked categories through FilterProductsResult when closed.
    /// </summary>
    public class FilterProductsViewModel : BaseNavigationViewModel<FilterProductsParameter, FilterProductsResult>
    {
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private string _resultsMessage;
        private int _totalCount;
        private bool _isClearAllButtonEnabled;
        private MvxObservableCollection<CategoryItemViewModel> _categories;
        /// <summary>
        /// Both lists come from Prepare; _searchProducts must be non-null by ViewAppearing, while a
        /// null _selectedCategories just means nothing starts ticked.
        /// </summary>
        private List<ValvovanProduct> _searchProducts;
        private List<CategoryItemViewModel> _selectedCategories;
        /// <summary>
        /// Running union of references from ticked categories; it is emptied on each ViewAppearing,
        /// on clear-all and whenever a category is unticked, and only added to otherwise.
        /// </summary>
        private List<string> _distinctReferences = new List<string>();
        private ICommand _itemSelectedCommand;
        private ICommand _seeResultsCommand;
        private ICommand _clearAllCommand;

        public FilterProductsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
                                IUserDialogs userDialogs, IAnalyticsService analyticsService, IValvovanProductRepository valvovanProductRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _valvovanProductRepository = valvovanProductRepository;
        }

        public string ResultsMessage
        {
            get => _resultsMessage;
            set => SetProperty(ref _resultsMessage, value);
        }

        public bool IsClearAllButtonEnabled
        {
            get => _isClearAllButtonEnabled;
            set => SetProperty(ref _isClearAllButtonEnabled, value);
        }

        public int TotalCount
        {
            get => _totalCount;
            set => SetProperty(ref _totalCount, value);
        }

        public ICommand SeeResultsCommand
        {
            get => _seeResultsCommand;
            set => SetProperty(ref _seeResultsCommand, value);
        }

        public MvxObservableCollection<CategoryItemViewModel> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        public ICommand ClearAllCommand
        {
            get => _clearAllCommand;
            set => SetProperty(ref _clearAllCommand, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public override void Prepare(FilterProductsParameter parameter)
        {
            _searchProducts = parameter.SearchProducts;
            _selectedCategories = parameter.SelectedCategories;
        }

        /// <summary>
        /// async void, so an exception from the repository calls is not returned to the caller.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
                return;

            base.ViewAppearing();

            var localCategories = new List<CategoryItemViewModel>();

            // Each resulting group is then treated as one category, with its first product
            // standing in for the group's Id and name.
            var combinedGroup = await _searchProducts.GroupByAsync(async product => await _valvovanProductRepository.GetCategoryByProductAsync(product));

            // Reset before rebuilding so a second appearance does not add to counts left from the
            // first.
            TotalCount = 0;
            _distinctReferences = new List<string>();

            foreach (var list in combinedGroup)
            {
                var productsCount = list.Count();
                var isChecked = false;

                var valvovanProduct = list.First();
                // The category Id is looked up again from the group's first product, because this
                // Id is matched against the earlier selection and stored on the item.
                var valvovanProductCategoryId = await _valvovanProductRepository.GetCategoryByProductAsync(valvovanProduct);

                if (_selectedCategories != null)
                {
                    // Matching is by Id only, so items passed back from an earlier visit re-tick
                    // the new item objects that share their Id.
                    isChecked = _selectedCategories.Any(category => category.Id == valvovanProductCategoryId);

                    if (isChecked)
                        TotalCount += productsCount;
                }


                // create a different list with only products with different reference
                var references = list.GroupBy(product => product.Reference).Select(product => product.First().Reference)
                    .ToList();

                // ProductsNumber counts distinct references, not products: a group of 5 products
                // sharing 3 references gets 3, though the loop above added 5 to TotalCount.
                var searchFilterCategories = new CategoryItemViewModel
                {
                    IsChecked = isChecked,
                    Name = valvovanProduct.CategoryName,
                    References = references,
                    Id = valvovanProductCategoryId,
                    ProductsNumber = references.Count
                };

                localCategories.Add(searchFilterCategories);
            }

            // Unnamed and empty categories are dropped, and the rest are ordered so the one with
            // the most references comes first.
            Categories = new MvxObservableCollection<CategoryItemViewModel>(localCategories
                .Where(category => !string.IsNullOrEmpty(category.Name))
                .Where(category => category.ProductsNumber > 0)
                .OrderByDescending(item => item.ProductsNumber));


            // This flag also picks between the "see all" and counted texts in
            // UpdateResultsMessage.
            IsClearAllButtonEnabled = Categories.Any(category => category.IsChecked);
            // When Categories has items, this replaces the product count from the loop with the
            // distinct reference count.
            UpdateResultsMessage();
        }

        protected override void SetupCommands()
        {
            ItemSelectedCommand =
                    new MvxCommand<CategoryItemViewModel>(OnItemSelectedCommand, CanExecute);

            // The final false stops a second tap from starting another close while the first is
            // still running.
            SeeResultsCommand = new MvxAsyncCommand(GoToResultsPageAsync, () => CanExecute(), false);

            ClearAllCommand = new MvxCommand(OnClearFilters, () => IsClearAllButtonEnabled);

            base.SetupCommands();
        }

        /// <summary>
        /// Unticks every category and empties the reference list; since the flag ends up false, the
        /// message falls back to the "see all" text.
        /// </summary>
        private void OnClearFilters()
        {
            foreach (var categoryViewModel in _categories)
                categoryViewModel.IsChecked = false;

            _distinctReferences = new List<string>();

            IsClearAllButtonEnabled = false;
            TotalCount = 0;
            UpdateResultsMessage();
        }

        /// <summary>
        /// If nothing is ticked, the result carries an empty list.
        /// </summary>
        private async Task GoToResultsPageAsync()
        {
            var filterProductsResult = new FilterProductsResult
            {
                SelectedCategories = Categories.Where(category => category.IsChecked).ToList()
            };


            await NavigationService.Close(this, filterProductsResult);
        }

        /// <summary>
        /// Unticking empties the list so UpdateResultsMessage rebuilds it only from categories
        /// still ticked. Example: A has {r1, r2} and B has {r2, r3}; ticking A gives 2, ticking B
        /// adds r3 for 3, and unticking A rebuilds from B alone for 2.
        /// </summary>
        private void OnItemSelectedCommand(CategoryItemViewModel selectableCategoryViewModel)
        {
            if (selectableCategoryViewModel.IsChecked)
                _distinctReferences = new List<string>();

            selectableCategoryViewModel.IsChecked = !selectableCategoryViewModel.IsChecked;

            IsClearAllButtonEnabled = Categories.Any(category => category.IsChecked);

            UpdateResultsMessage();
        }

        /// <summary>
        /// Adds each ticked category's references to _distinctReferences, skipping ones already
        /// there, so a reference shared by two categories is counted once.
        /// </summary>
        private void UpdateResultsMessage()
        {
            foreach (var category in Categories)
            {
                if (category.IsChecked)
                {
                    if (!_distinctReferences.Any())
                    {
                        foreach (var reference in category.References)
                            _distinctReferences.Add(reference);
                    }
                    else
                    {
                        foreach (var reference in category.References)
                            if (!_distinctReferences.Contains(reference))
                                _distinctReferences.Add(reference);
                    }
                }

                // Set on every pass, so the last value, the full size of the list, is what
                // remains.
                TotalCount = _distinctReferences.Count();
            }

            // No ticked category gives the plain text, a count of 1 the singular format, and any
            // other count the plural format with the number filled in.
            if (!IsClearAllButtonEnabled)
                ResultsMessage = AppResources.FilterProductsScreenSeeAllResults; // 0
            else
            {
                if (TotalCount == 1)
                    ResultsMessage =
                        string.Format(AppResources.FilterProductsScreenSeeResult, TotalCount); // 1
                else
                    ResultsMessage =
                        string.Format(AppResources.FilterProductsScreenSeeResults, TotalCount); // n
            }
        }
    }
}
