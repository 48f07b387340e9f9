/*
 * Declares product reads: lookups by id, reference, category or id lists, text search with
 * short-description and E-number options, duplicate info, hide-price status rules, and a saved
 * product id that can be read back as a product.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface IValvovanProductRepository
    {
        Task<ValvovanProduct> FindByIdAsync(int id);

        Task<ValvovanProduct> FindByReferenceAsync(string reference);

        Task<IEnumerable<ValvovanProduct>> GetProductsForMultipleIdAsync(IEnumerable<int> idList);

        Task<IEnumerable<ValvovanProduct>> GetLastVisitedProductsForMultipleIdAsync(IEnumerable<int> idList);

        Task<IEnumerable<ValvovanProduct>> GetRelatedProductsAsync(int categoryId);

        Task<IEnumerable<ValvovanProduct>> GetAllAsync();

        /// <summary>
        /// Synchronous, while GetSavedProductAsync returns the product for the id saved here.
        /// </summary>
        void SaveProductId(int productId);

        Task<ValvovanProduct> GetSavedProductAsync();

        /// <summary>
        /// Returns suggestion strings rather than products; the product search below takes the same
        /// useShortDescription flag.
        /// </summary>
        Task<IEnumerable<string>> GetSearchSuggestionsResultsInProductsAsync(string searchText, bool useShortDescription);

        Task<IEnumerable<ValvovanProduct>> GetSearchProductsResultsAsync(string searchText, bool useShortDescription, bool useENumber);

        Task<int> GetProductsNumberByCategoryIdAsync(int id);

        Task<IEnumerable<ValvovanProduct>> GetByCategoryIdAsync(int id);

        Task<List<DuplicateSearchResult>> GetInfoForDuplicateProducts(List<int> productIds, bool shortDescription);

        Task<IEnumerable<ValvovanProduct>> GetOrderedProductsByCategoryIdAsync(int categoryId);

        Task<int> GetCategoryByProductAsync(ValvovanProduct product);

        Task<IList<int>> GetNewProductsForMultipleIdForDeepAsync(IEnumerable<int> list);

        Task<bool> IsObsoleteDeepAsync(string marketStatus);

        Task<List<string>> GetHidePriceStatusRulesAsync();
    }
}
