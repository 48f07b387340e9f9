/*
 * Declares full-text search over categories and products: word suggestions, limited category and
 * product searches, a product match count, and population of the search data.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface IFTSRepository
    {
        Task<List<SearchResult>> SuggestWordsAsync(string termsOrWords, bool useENumber, int language, int tokenApproximateCount, CancellationToken cancellationToken);
        Task<List<ProductOrCategoryMatchResult>> SearchCategoriesAsync(string term, int language, int limit);
        Task<List<ProductOrCategoryMatchResult>> SearchProductsAsync(string term, int language, int limit);
        Task<int> CountSearchProductsAsync(string term, int language);
        /// <summary>
        /// Defaults fill both categories and products, 500 items per iteration, with a delay
        /// argument of 20.
        /// </summary>
        Task PopulateFTSAsync(int defaultDelay = 20, int numberOfPopulatedItemsPerIteration = 500, bool populateCategories = true, bool populateProducts = true);
    }
}
