/*
 * Drives product search on top of a full-text repository. It forwards queries with the current
 * language and a cap of 100 hits, turns raw suggestions into product hits and grouped word hits,
 * narrows down duplicate product matches, and works out highlight spans in result text. The
 * language stays 1 until UpdateSearchLanguage copies the main language, and market rule flags are
 * read fresh on each access. Callers set SearchTerm and SearchWord and they are read later:
 * SearchTerm by CurrentSuggestionTokenCount and SearchWord by FindHighlightInfo, so each must be
 * set before those calls.
 */
namespace DataLayer.Valvovan.Repository.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using DataLayer.Valvovan.Helpers;
    using DataLayer.Portable.Infrastructure;
    using DataLayer.Portable.Preferences;

    public class SearchService : ISearchService
    {
        private readonly IFTSRepository _ftsRepository;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IOptionRepository _optionRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly ILanguagesRepository _languagesRepository;
        private readonly IEncodingHelper _encodingHelper;
        /// <summary>
        /// Language id passed to every full-text query. It changes only through
        /// UpdateSearchLanguage, and only when a main language exists.
        /// </summary>
        private int _language = 1;
        private const int ConstSearchOccurencesLimit = 100;

        public SearchService(
            IFTSRepository ftsRepository,
            IValvovanProductRepository valvovanProductRepository,
            IOptionRepository optionRepository,
            IMarketRuleRepository marketRuleRepository,
            ILanguagesRepository languagesRepository,
            IEncodingHelper encodingHelper)
        {
            _optionRepository = optionRepository;
            _ftsRepository = ftsRepository;
            _valvovanProductRepository = valvovanProductRepository;
            _languagesRepository = languagesRepository;
            _encodingHelper = encodingHelper;
            _marketRuleRepository = marketRuleRepository;
        }

        public bool UseEnumber => _marketRuleRepository.GetMarketRule().DisplayENumber;

        public bool UseProductShortDescription => _marketRuleRepository.GetMarketRule().UseProductShortDescription;

        public string SearchTerm { get; set; }

        public string SearchWord { get; set; }

        public bool IsFtsPopulated => _optionRepository.IsFtsPopulated;

        public int SearchOccurencesLimit => ConstSearchOccurencesLimit;

        /// <summary>
        /// Uses the same delimiters as Tokenize, so "DN-50 PN16" counts 3.
        /// </summary>
        public int CurrentSuggestionTokenCount => Tokenize(this.SearchTerm).Count();

        public void UpdateSearchLanguage()
        {
            if (_languagesRepository.GetMainLanguage() != null)
            {
                _language = _languagesRepository.GetMainLanguage().Value;
            }
        }

        /// <summary>
        /// Checks for cancellation once, estimates how many tokens the input holds, replaces '-'
        /// and '*' with spaces and queries the repository. It then trims matching words and returns
        /// product hits followed by one entry per distinct word. An item with both a ProductId and
        /// a MatchingWord appears in both parts.
        /// </summary>
        public async Task<List<SearchResult>> SuggestWordsAsync(string userText, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var tokensCount = GetApproximateTokenCount(userText);
            var preparedUserText = userText.Replace('-', ' ').Replace('*', ' ');

            var suggestionItems = new List<SearchResult>();
            _marketRuleRepository.GetMarketRule();
            var suggestionResults =
                await _ftsRepository.SuggestWordsAsync(preparedUserText, this.UseEnumber, _language, tokensCount, cancellationToken)
                    .ConfigureAwait(false);
            suggestionItems.AddRange(suggestionResults);

            // Trimming first puts "valve " and "valve" into the same group below.
            foreach (var item in suggestionItems)
            {
                if (item.MatchingWord != null)
                {
                    var trimmedMatchingWord = item.MatchingWord.Trim();
                    if (item.MatchingWord.Length != trimmedMatchingWord.Length)
                    {
                        item.MatchingWord = item.MatchingWord.Trim();
                    }
                }
            }

            // Groups by matching word and service word, ignoring case under the current culture
            // and treating a null service word as empty. So ("Valve", null) and ("valve", "")
            // share a group.
            var groupedWordSuggestions = suggestionItems.Where(s => s.MatchingWord != null).GroupBy(
                    sr => new Tuple<string, string>(sr.MatchingWord, sr.ServiceMatchingWord),
                    (key, group) => new
                    {
                        Key = key.Item1,
                        ServiceMatchingWord = key.Item2,
                        Group = group.ToList()
                    },
                    new GenericComparer<Tuple<string, string>>((left, right) =>
                        left.Item1.Equals(right.Item1, System.StringComparison.CurrentCultureIgnoreCase)
                        && (left.Item2 ?? string.Empty).Equals(
                            right?.Item2 ?? string.Empty,
                            System.StringComparison.CurrentCultureIgnoreCase)));

            // Product hits are items with a ProductId or at least one entry in ProductIds, kept as
            // the repository returned them.
            var finalResult = suggestionItems.Where(s => s.ProductId.HasValue || (s.ProductIds != null && s.ProductIds.Any())).ToList();

            // Each word group adds one result carrying that group's word and service word.
            finalResult.AddRange(groupedWordSuggestions.Select(g => new SearchResult
            {
                ProductId =
                    g.Key != null
                        ? (int?)null
                        : g.Group[0].ProductId,
                Reference = g.Key == null ? g.Group[0].Reference : null,
                MatchingWord = g.Key,
                ServiceMatchingWord = g.ServiceMatchingWord
            }));

            if (finalResult == null)
            {
                finalResult = suggestionItems;
            }

            return finalResult;
        }

        public async Task<List<DuplicateSearchResult>> SearchMultiMatchingProductsAsync(string pattern)
        {
            // Hyphens become spaces before searching. The ids of at most 100 matches then go to
            // the list-based overload.
            pattern = pattern.Replace('-', ' ');
            var productsEntries =
                await SearchProductsAsync(pattern).ConfigureAwait(false);
            return
                await SearchMultiMatchingProductsAsync(productsEntries.Select(p => p.Id).ToList())
                    .ConfigureAwait(false);
        }

        public async Task<List<DuplicateSearchResult>> SearchMultiMatchingProductsAsync(List<int> ids)
        {
            var result =
                await _valvovanProductRepository.GetInfoForDuplicateProducts(ids, this.UseProductShortDescription)
                                            .ConfigureAwait(false);

            // When several products match, those with blank Text are dropped, unless that would
            // drop all of them. Example: three matches with text on only one gives that one, and
            // three with no text keeps all three.
            if (result.Count > 1)
            {
                var resultsWithText = result.Where(p => !string.IsNullOrWhiteSpace(p.Text)).ToList();
                if (resultsWithText.Count > 0)
                {
                    result = resultsWithText;
                }
            }

            return result;
        }

        public async Task<List<ProductOrCategoryMatchResult>> SearchProductsAsync(string term)
        {
            // The number of hits is capped at ConstSearchOccurencesLimit, which is 100.
            return await _ftsRepository.SearchProductsAsync(term, _language, ConstSearchOccurencesLimit).ConfigureAwait(false);
        }

        public Task<int> CountSearchProductsAsync(string term)
        {
            return _ftsRepository.CountSearchProductsAsync(term, _language);
        }

        /// <summary>
        /// Splits on tab, space and ASCII punctuation and drops empty pieces, so "DN-50 (PN16)"
        /// gives DN, 50 and PN16.
        /// </summary>
        public string[] Tokenize(string searchText)
        {
            char[] delimiterChars = { '\t', ' ', '!', '\"', '#', '$', '%', '&', '\'', '(', ')', '*', '+', ',', '-', '.', '/', ':', ';', '<', '=', '>', '?', '@', '[', '\\', ']', '^', '_', '`', '{', '|', '}', '~' };
            return searchText.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns (start index in the text, length of the search token) pairs for text tokens that
        /// begin with a search token after lowercasing and NormalizeString. When two search tokens
        /// match at the same position, the longer one wins. Example: with SearchWord "va valve" and
        /// text "Valve body", "va" adds (0, 2), then "valve" replaces it with (0, 5). An empty
        /// SearchWord or empty text gives an empty list.
        /// </summary>
        public List<System.Tuple<int, int>> FindHighlightInfo(string text, HighlightType highlightType)
        {
            var tokensWithPosition = new List<Tuple<int, int>>();

            var searchWord = SearchWord;
            searchWord = (searchWord ?? string.Empty).ToLower();

            if (!string.IsNullOrEmpty(searchWord) && !string.IsNullOrEmpty(text))
            {
                var searchTokens = Tokenize(searchWord);
                var textTokensWithPositions = GetTokensWithPosition(text.ToLower());

                foreach (var searchToken in searchTokens)
                {
                    var normalizedToken = _encodingHelper.NormalizeString(searchToken);

                    foreach (var textTokenWithPosition in textTokensWithPositions)
                    {
                        if (_encodingHelper.NormalizeString(textTokenWithPosition.Value).StartsWith(normalizedToken))
                        {
                            var alreadyPresentItem =
                                tokensWithPosition.FirstOrDefault(e => e.Item1 == textTokenWithPosition.Key);
                            if (alreadyPresentItem != null && alreadyPresentItem.Item1 == textTokenWithPosition.Key)
                            {
                                if (alreadyPresentItem.Item2 >= searchToken.Length)
                                {
                                    continue;
                                }
                                tokensWithPosition.Remove(alreadyPresentItem);
                            }
                            tokensWithPosition.Add(new Tuple<int, int>(
                                                       textTokenWithPosition.Key,
                                                       searchToken.Length));
                        }
                    }
                }
            }

            return tokensWithPosition;
        }

        /// <summary>
        /// Maps each token of the lowered text to its start index, searching from the end of the
        /// previous token so that repeated words get their own positions: "ab ab" gives 0 and 3.
        /// Positions grow with each token, so no key repeats.
        /// </summary>
        private Dictionary<int, string> GetTokensWithPosition(string textLowered)
        {
            var result = new Dictionary<int, string>();
            var split = Tokenize(textLowered);
            var startFrom = 0;
            foreach (var token in split)
            {
                var localIndex = textLowered.IndexOf(token, startFrom);
                if (localIndex >= 0)
                {
                    result.Add(localIndex, token);
                    startFrom = localIndex + token.Length;
                }
            }

            return result;
        }

        /// <summary>
        /// Estimates the largest number of pieces that any space-separated word splits into at '-',
        /// '/' or '\'. Repeated pieces, and pieces that begin a longer piece, are not counted. The
        /// result is at least 1, even for empty input. Example: "DN50-DN-50" splits into DN50, DN
        /// and 50. DN begins DN50 and is dropped, so the count is 2.
        /// </summary>
        private int GetApproximateTokenCount(string userText)
        {
            char[] delimiterChars = { '-', '/', '\\' };
            var userWords = userText.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            var maxWordCounter = 1;

            foreach (var userWord in userWords)
            {
                var currentCount = 1;
                for (var i = 0; i < userWord.Length; i++)
                {
                    var ch = userWord[i];
                    // A delimiter as the last character adds no piece, so "abc-" counts 1.
                    if (delimiterChars.Contains(ch) && i != userWord.Length - 1)
                    {
                        currentCount++;
                    }
                }

                if (currentCount > 1)
                {
                    var splittedWord = userWord.Split(delimiterChars).OrderByDescending(word => word.Length);
                    var tempResults = new List<string>();
                    var distinctWords = splittedWord.Distinct(System.StringComparer.OrdinalIgnoreCase).OrderByDescending(w => w.Length).ToList();
                    for (var i = 0; i < distinctWords.Count; i++)
                    {
                        var exists = true;
                        for (var j = 0; j < i; j++)
                        {
                            if (distinctWords[j].StartsWith(distinctWords[i], System.StringComparison.OrdinalIgnoreCase))
                            {
                                exists = false;
                            }
                        }

                        if (exists)
                        {
                            tempResults.Add(distinctWords[i]);
                        }
                    }

                    // Counts the original pieces that survived the prefix check, once each
                    // regardless of case.
                    currentCount = splittedWord.Where(orig => tempResults.Contains(orig, System.StringComparer.OrdinalIgnoreCase)).Distinct(System.StringComparer.OrdinalIgnoreCase).ToList().Count;
                }

                maxWordCounter = System.Math.Max(maxWordCounter, currentCount);
            }

            return maxWordCounter;
        }
    }
}
