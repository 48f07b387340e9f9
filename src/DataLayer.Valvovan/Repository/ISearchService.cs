/*
 * Declares a search service that holds the current term, word and language, tokenizes input,
 * suggests words, finds products matching several ids or a pattern, searches and counts products,
 * and returns integer pairs used to highlight a text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using DataLayer.Valvovan.Repository.Implementation;
using DataLayer.Portable.Infrastructure;
using System;

namespace DataLayer.Valvovan.Repository
{
    public interface ISearchService
    {
        string SearchTerm { get; set; }
        string SearchWord { get; set; }
        bool IsFtsPopulated { get; }
        int SearchOccurencesLimit { get; }
        int CurrentSuggestionTokenCount { get; }
        void UpdateSearchLanguage();
        string[] Tokenize(string searchText);
        Task<List<SearchResult>> SuggestWordsAsync(string userText, CancellationToken cancellationToken);
        /// <summary>
        /// Two overloads: one takes product ids, the other a text pattern, and both return
        /// DuplicateSearchResult lists.
        /// </summary>
        Task<List<DuplicateSearchResult>> SearchMultiMatchingProductsAsync(List<int> ids);
        Task<List<DuplicateSearchResult>> SearchMultiMatchingProductsAsync(string pattern);
        Task<List<ProductOrCategoryMatchResult>> SearchProductsAsync(string term);
        Task<int> CountSearchProductsAsync(string term);
        List<Tuple<int, int>> FindHighlightInfo(string text, HighlightType highlightType);
    }
}
