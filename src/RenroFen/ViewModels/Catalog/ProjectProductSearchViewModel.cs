/*
 * Drives the project-flow product search screen: it records an analytics event on start, fills the
 * last-search and recently-viewed lists from stored options, and turns a validated search into
 * navigation. ValidateSearchCommandAsync works out what to open from the tapped suggestion. When
 * nothing was tapped, it uses the suggestions whose text contains SearchText. It then opens either
 * a single product detail page or the project product list. Every navigation carries the ViewModel
 * and TabType of ProjectProductSearchParameter, which the list page later uses to pop back to that
 * root. Search terms are saved through the option service only when a concrete suggestion is
 * chosen.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Preferences;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// Relies on SearchText, SearchResults, AreEnoughSearchCharacters and
    /// ProjectProductSearchParameter from its base class.
    /// </summary>
    public class ProjectProductSearchViewModel : ProductSearchBaseViewModel
    {
        #region private properties
        private readonly IOptionService _optionService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IAnalyticsService _analyticsService;
        #endregion

        #region Constructor
        /// <summary>
        /// The analytics service is both passed to the base and kept here for the Initialize event.
        /// </summary>
        public ProjectProductSearchViewModel(IMvxLogProvider logProvider, IUserDialogs userDialogs, IMvxNavigationService navigationService, IAnalyticsService analyticsService, IOptionRepository optionRepository, ISearchService searchService,
            IValvovanProductRepository valvovanProductRepository, IValvovanProductService valvovanProductService, IOptionService optionService) :
            base(optionRepository, searchService, logProvider, navigationService, userDialogs, analyticsService)
        {
            _optionService = optionService;
            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;
            _analyticsService = analyticsService;
        }
        #endregion Constructor

        #region Base Override

        /// <summary>
        /// Method used to track the product search event
        /// </summary>
        /// <returns></returns>
        public override async Task Initialize()
        {
            // Initialize only records the event; the lists are filled by LoadLastSearches and
            // LoadRecentlyViewedAsync.
            _analyticsService.TrackSearchProductEvent();
        }

        /// <summary>
        /// Command used to search product(s)
        /// </summary>
        public override async Task ValidateSearchCommandAsync(MvxNotifyPropertyChanged? searchitem)
        {
            // Returns silently when the base reports too few characters, so nothing is saved or
            // opened.
            if (!AreEnoughSearchCharacters)
            {
                return;
            }

            // Stays null unless the user pressed search without tapping a suggestion; a non-null
            // value later selects the page-redirection branch.
            List<MvxNotifyPropertyChanged> suggestionsMatch = null;
            // With no suggestions loaded nothing happens at all, even if enough text was typed.
            if (SearchResults.IsNotEmpty())
            {
                if (searchitem == null && SearchText != null)
                {
                    // Case-insensitive substring match, with every result cast to
                    // GenericSearchResultItemViewModel. Example: SearchText "val" matches both
                    // "Valve A" and "Ball valve".
                    suggestionsMatch = SearchResults.Where(sr => ((GenericSearchResultItemViewModel)sr).SearchResult.ToLower().Contains(SearchText.ToLower())).ToList();
                    // Only a single match is promoted to a tapped item; two or more matches keep
                    // searchitem null and lead to the list redirection below.
                    if (suggestionsMatch.IsNotEmpty() && suggestionsMatch.Count == 1)
                    {
                        // The single match becomes the item only if its text equals SearchText
                        // ignoring case. For SearchText "val" and the one match "Valve A" this
                        // yields null, so the else branch opens a list built from that one match.
                        searchitem = (GenericSearchResultItemViewModel)SearchResults.FirstOrDefault(sr => string.Equals((sr as GenericSearchResultItemViewModel)?.SearchResult.ToLower(), SearchText.ToLower(), System.StringComparison.CurrentCultureIgnoreCase));
                    }
                }

                if (searchitem is GenericSearchResultItemViewModel searchItemTapped)
                {
                    // Terms are stored only on this path, not in the redirection branch.
                    _optionService.UpdateLastProjectProductSearchTerms(SearchText);
                    // A reference without accessories opens its detail page directly; a reference
                    // with accessories or a non-reference suggestion opens the product list
                    // instead.
                    if (searchItemTapped.IsReference && !searchItemTapped.HasAccessories)
                    {
                        // The suggestion text is passed as the Reference, and the detail page's
                        // result is awaited.
                        var result = await this.NavigationService.Navigate<ValvovanProjectProductViewModel, ValvovanProductParameter, ValvovanProductResult>(
                           new ValvovanProductParameter { Id = searchItemTapped.ProductId, Reference = searchItemTapped.SearchResult, ViewModel = ProjectProductSearchParameter.ViewModel, TabType = ProjectProductSearchParameter.TabType });

                        // Navigate to search from detail on product
                        if (result != null && result.CloseAndGoToSearch)
                        {
                            // When the detail page asks to go back to search, this page waits 50
                            // ms, closes itself and returns so nothing else runs.
                            await Task.Delay(50);
                            await this.NavigationService.Close(this);
                            return;
                        }
                    }
                    else
                    {
                        // An empty suggestion text falls back to the typed SearchText; a null
                        // ProductId becomes 0.
                        await this.NavigationService.Navigate<ProjectProductsViewModel, ProductsParameter>(
                            new ProductsParameter { SearchText = string.IsNullOrEmpty(searchItemTapped.SearchResult) ? SearchText : searchItemTapped.SearchResult, ProductId = searchItemTapped.ProductId.GetValueOrDefault(), ViewModel = ProjectProductSearchParameter.ViewModel, TabType = ProjectProductSearchParameter.TabType });
                    }
                }
                else
                {
                    // Searched item null : Page redirection
                    if (suggestionsMatch != null)
                    {
                        // Splits the matches into ids for references and texts for free-text
                        // entries; references with accessories go into both lists. Example: "A1"
                        // (reference, id 5), "A2" (reference with accessories, id 7) and "valve"
                        // (not a reference) give ProductIds [5, 7] and SearchTexts ["valve",
                        // "A2"].
                        List<int> productIds = new List<int>();
                        List<string> accessoriesText = new List<string>();
                        List<string> searchTexts = new List<string>();

                        foreach (GenericSearchResultItemViewModel searchResult in suggestionsMatch.OfType<GenericSearchResultItemViewModel>().ToArray())
                        {
                            if (searchResult.IsReference)
                            {
                                // A reference without an id adds 0.
                                productIds.Add(searchResult.ProductId.GetValueOrDefault());
                                if (searchResult.HasAccessories)
                                {
                                    accessoriesText.Add(searchResult.SearchResult);
                                }
                            }
                            else
                            {
                                searchTexts.Add(searchResult.SearchResult);
                            }
                        }
                        // Accessory references are appended after the plain texts, so they come
                        // last in SearchTexts.
                        searchTexts.AddRange(accessoriesText);

                        // If no suggestion matched, both lists are empty but the list page still
                        // opens with SearchText.
                        await this.NavigationService.Navigate<ProjectProductsViewModel, ProductsParameter>(
                    new ProductsParameter { SearchText = this.SearchText, SearchTexts = searchTexts, ProductIds = productIds, ViewModel = ProjectProductSearchParameter.ViewModel, TabType = ProjectProductSearchParameter.TabType });
                    }
                }
            }
        }

        /// <summary>
        /// Method Load LastSearch.
        /// </summary>
        public override void LoadLastSearches()
        {
            // If no terms are stored, LastSearches keeps whatever it already held.
            var lastSearches = _optionService.GetLastProjectProductSearchTerms();
            if (lastSearches != null && lastSearches.IsNotEmpty())
            {
                var lastSearchesObservable = new System.Collections.ObjectModel.ObservableCollection<string>(lastSearches);
                this.LastSearches = lastSearchesObservable;
            }

            // Visibility is only switched on here, never back off.
            if (LastSearches.IsNotEmpty())
            {
                AreLastSearchResultsVisible = true;
            }
        }

        /// <summary>
        /// Method Load RecentlyViewed Product.
        /// </summary>
        public override async void LoadRecentlyViewedAsync()
        {
            // Stored ids are resolved by the repository, then each product's image URL is fetched
            // one after another.
            var lastVisitedProductIds = _optionService.GetLastVisitedProjectProducts();
            if (lastVisitedProductIds != null && lastVisitedProductIds.IsNotEmpty())
            {
                var lastViewedProducts = new System.Collections.ObjectModel.ObservableCollection<CatalogProductItemViewModel>();

                var lastViewedValvovanProducts = (await _valvovanProductRepository.GetLastVisitedProductsForMultipleIdAsync(lastVisitedProductIds)).ToList();

                if (lastViewedValvovanProducts != null && lastViewedValvovanProducts.IsNotEmpty())
                {
                    foreach (var lastProduct in lastViewedValvovanProducts)
                    {
                        // Uses ShortDescription when it has text, otherwise Description.
                        lastViewedProducts.Add(new CatalogProductItemViewModel
                        {
                            Id = lastProduct.Id,
                            Reference = lastProduct.Reference,
                            Description = string.IsNullOrEmpty(lastProduct.ShortDescription) ? lastProduct.Description : lastProduct.ShortDescription,
                            ImageUrl = await _valvovanProductService.GetImageAsync(lastProduct.Id)
                        });
                    }
                    // Assigned once, after every image is fetched, so the UI receives the full
                    // list in one change.
                    LastViewedProducts = lastViewedProducts;
                }
            }

            // As with last searches, this only ever sets visibility to true.
            if (LastViewedProducts.IsNotEmpty())
            {
                AreLastViewedProductsVisible = true;
            }
        }
        #endregion

        /// <summary>
        /// productId must be a decimal integer string, since int.Parse throws on anything else.
        /// Unlike the suggestion path, the detail page's result is not used here.
        /// </summary>
        public override async Task OnGoToProductPageAsync(string productId)
        {
            ValvovanProductParameter productParemeter = new()
            {
                Id = int.Parse(productId),
                ViewModel = ProjectProductSearchParameter.ViewModel,
                TabType = ProjectProductSearchParameter.TabType
            };
            await NavigationService.Navigate<ValvovanProjectProductViewModel, ValvovanProductParameter, ValvovanProductResult>(productParemeter);
        }
    }
}
