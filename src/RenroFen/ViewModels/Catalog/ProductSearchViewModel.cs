/*
 * Catalog-tab search screen that fills in the base class hooks. ValidateSearchCommandAsync decides
 * where to navigate, using either the tapped item or, when none is passed, the results that
 * contain the typed text. LoadLastSearches and LoadRecentlyViewedAsync fill the history panels
 * from the option service and the product repository, and OnGoToProductPageAsync opens a product
 * from a string id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Preferences;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using RenroFen.Attributes;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Catalog
{
    [TabTypeAttribute(TabType = TabType.Catalog)]
    public class ProductSearchViewModel : ProductSearchBaseViewModel
    {
        private readonly IOptionService _optionService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;

        public ProductSearchViewModel(IMvxLogProvider logProvider, IUserDialogs userDialogs, IMvxNavigationService navigationService, IAnalyticsService analyticsService, IOptionRepository optionRepository, ISearchService searchService, IValvovanProductRepository valvovanProductRepository, IValvovanProductService valvovanProductService, 
            IOptionService optionService) : base(optionRepository, searchService, logProvider, navigationService, userDialogs, analyticsService)
        {
            _optionService = optionService;
            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;
        }

        public override async Task Initialize()
        {
            // Only records an analytics event; nothing is awaited.
            AnalyticsService.TrackSearchProductEvent();
        }

        public override async Task ValidateSearchCommandAsync(MvxNotifyPropertyChanged searchitem)
        {

            // Submitting with fewer than three characters does nothing.
            if (!AreEnoughSearchCharacters)
            {
                return;
            }

            List<MvxNotifyPropertyChanged> linkedResults = null;
            // Nothing happens when SearchResults has no items.
            if (SearchResults.IsNotEmpty()) {
                if (searchitem == null && SearchText != null)
                {
                    // Without a tapped item, every result whose text contains the typed text
                    // ignoring case is collected: for "val", the results "Valve", "valve kit" and
                    // "pump" give two linked results.
                    linkedResults = SearchResults.Where(sr => ((GenericSearchResultItemViewModel)sr).SearchResult.ToLower().Contains(SearchText.ToLower()))
                        .ToList();
                    // Only one match is looked up for exact equality; for "val" with the single
                    // match "Valve" there is no equal item, so searchitem stays null and the
                    // linked-results branch runs with that one item.
                    if (linkedResults.Any() && linkedResults.Count == 1)
                    {
                        searchitem = (GenericSearchResultItemViewModel)SearchResults.FirstOrDefault(sr => string.Equals(((sr as GenericSearchResultItemViewModel)?.SearchResult.ToLower()), SearchText.ToLower(), StringComparison.CurrentCultureIgnoreCase));
                    }
                }

                if (searchitem is GenericSearchResultItemViewModel genericSearchResultItemViewModel)
                {
                    // Stores the typed text, not the item's text, as the last search term.
                    _optionService.UpdateLastProductSearchTerms(SearchText);

                    // A plain reference opens the product page; a reference with accessories, or a
                    // word, opens the product list.
                    if (genericSearchResultItemViewModel.IsReference && !genericSearchResultItemViewModel.HasAccessories)
                    {
                        await NavigationService.Navigate<ValvovanProductViewModel, ValvovanProductParameter, EmptyResult>(new ValvovanProductParameter() { Id = genericSearchResultItemViewModel.ProductId, Reference = genericSearchResultItemViewModel.SearchResult});

                    }
                    else
                    {

                        await NavigationService.Navigate<ProductsViewModel, ProductsParameter>(new ProductsParameter()
                        {
                            SearchText = string.IsNullOrEmpty(genericSearchResultItemViewModel.SearchResult) ? SearchText : genericSearchResultItemViewModel.SearchResult,
                            ProductId = genericSearchResultItemViewModel.ProductId.GetValueOrDefault(),

                        });
                    }
                }
                else if (linkedResults != null)
                {
                    List<int> productIds = new List<int>();
                    List<string> accessoriesReferences = new List<string>();
                    List<string> suggestions = new List<string>();

                    // References add their ProductId (0 when absent), references with accessories
                    // also add their text, and words go to suggestions: "AB12" (reference with
                    // accessories, id 5) and "valve" give ProductIds [5] and SearchTexts ["valve",
                    // "AB12"].
                    foreach (GenericSearchResultItemViewModel sr in linkedResults.OfType<GenericSearchResultItemViewModel>())
                    {
                        if (sr.IsReference)
                        {
                            productIds.Add(sr.ProductId.GetValueOrDefault());
                            if (sr.HasAccessories)
                            {
                                accessoriesReferences.Add(sr.SearchResult);
                            }
                        }
                        else
                        {
                            suggestions.Add(sr.SearchResult);
                        }
                    }

                    // Accessory references are placed after the words.
                    suggestions.AddRange(accessoriesReferences);


                    await NavigationService.Navigate<ProductsViewModel, ProductsParameter>(new ProductsParameter()
                    {
                        SearchText = SearchText,
                        SearchTexts = suggestions,
                        ProductIds = productIds
                    });
                }
            }
        }

        /// <summary>
        /// LastSearches is replaced only when stored terms exist; otherwise the previous collection
        /// stays.
        /// </summary>
        public override void LoadLastSearches()
        {
            var productTerms = _optionService.GetLastProductSearchTerms();
            if (productTerms != null && productTerms.IsNotEmpty())
            {
                var searches = new ObservableCollection<string>(productTerms);
                LastSearches = searches;
            }

            // Visibility is only switched on here; hiding is left to the base class.
            if (LastSearches.IsNotEmpty())
            {
                AreLastSearchResultsVisible = true;
            }
        }

        /// <summary>
        /// Not awaited by ViewAppearing, so the panel fills in after the view has appeared.
        /// </summary>
        public override async void LoadRecentlyViewedAsync()
        {
            var productsIds = _optionService.GetLastVisitedProducts()?.ToList();
            if (productsIds != null && productsIds.IsNotEmpty())
            {

                var lastViewedProducts = new ObservableCollection<CatalogProductItemViewModel>();
                // Products are fetched in one call for all stored ids.
                var products = (await _valvovanProductRepository.GetLastVisitedProductsForMultipleIdAsync(productsIds))?.ToList();

                if (products != null && products.IsNotEmpty())
                {
                    foreach (ValvovanProduct p in products)
                    {
                        // Null entries from the repository are skipped.
                        if (p != null)
                        {
                            lastViewedProducts.Add(new CatalogProductItemViewModel()
                            {
                                Id = p.Id,
                                Reference = p.Reference,
                                Description = string.IsNullOrEmpty(p.ShortDescription) ? p.Description : p.ShortDescription,
                                ImageUrl = await _valvovanProductService.GetImageAsync(p.Id)
                            });
                        }
                    }

                    LastViewedProducts = lastViewedProducts;
                }
            }

            // As with last searches, visibility is only switched on here.
            if (LastViewedProducts.IsNotEmpty())
            {
                AreLastViewedProductsVisible = true;
            }
        }

        public override async Task OnGoToProductPageAsync(string productId)
        {
            // productId must be a decimal integer string, since int.Parse throws FormatException
            // otherwise.
            await NavigationService.Navigate<ValvovanProductViewModel, ValvovanProductParameter, EmptyResult>(new ValvovanProductParameter() { Id = int.Parse(productId) });
        }
    }
}
