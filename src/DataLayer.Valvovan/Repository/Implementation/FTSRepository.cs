/*
 * Builds and queries two SQLite FTS4 virtual tables, FTSProduct and FTSCategory, that back product
 * and category search. InitializeAsync must run first to supply the connection; SetupRepository
 * switches deep mode, which forces English as the bound language and changes how product rows are
 * inserted. Every query method first passes CheckFtsReadyAsync, which fails unless the options say
 * the index is built or being built and both tables exist; missing tables start PopulateFTSAsync
 * in the background. PopulateFTSAsync fills the tables in batches and stores its progress counters
 * in the option repository, so an interrupted run resumes where it stopped. Search text becomes a
 * prefix pattern per word, and failures other than cancellation produce empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Helpers;
using DataLayer.Portable.Extensions;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Infrastructure;
using SQLite;

#pragma warning disable S2583

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class FTSRepository : ISqliteRepository, IFTSRepository, IResetRepository, ISetupValvovanRepository
    {
        /// <summary>
        /// Milliseconds awaited after each full batch in PopulateFTSAsync before the next batch
        /// runs.
        /// </summary>
        public const int ConstantDefaultFTSDelayInMs = 20;

        /// <summary>
        /// Rows requested per LIMIT offset,count batch; a batch that inserts fewer rows ends that
        /// table's loop.
        /// </summary>
        public const int ConstantNumberOfPopulatedItemsPerIteration = 500;

        /// <summary>
        /// Reused buffer for GetSearchPatternForENumber; it is cleared at the start of every call.
        /// </summary>
        private readonly StringBuilder _enumberPatternHelper = new StringBuilder();
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IIndexRepository _indexRepository;
        private readonly IOptionRepository _optionRepository;
        /// <summary>
        /// Set by SetupRepository. When true, every query binds English as the language, and
        /// product rows are inserted without a Language value.
        /// </summary>
        private bool _isDeepValvovan;
        /// <summary>
        /// Bumped before each tokenizer probe so each probe creates a temp table with a new name.
        /// </summary>
        private int _tokenizerCheckCounter;
        /// <summary>
        /// True while PopulateFTSAsync runs. It stops a second run from starting and lets
        /// CheckFtsReadyAsync treat an in-progress build as ready. It is volatile because the build
        /// can run on a background task.
        /// </summary>
        private volatile bool _populatingFTS;
        /// <summary>
        /// Cached INSERT…SELECT prefix from GetFtsProductQueryPartAsync; it is cleared after a
        /// successful populate so the next run rebuilds it from the current market rule.
        /// </summary>
        private string _ftsProductsQueryPart;
        /// <summary>
        /// Set by InitializeAsync and nulled by Reset; every query goes through it.
        /// </summary>
        private SQLiteAsyncConnection _connection;
        /// <summary>
        /// Wraps the connection for the table-existence checks in HasFTSTablesAsync.
        /// </summary>
        private DatabaseHelper _helper;

        public FTSRepository(IMarketRuleRepository marketRuleRepository,
            IIndexRepository indexRepository,
            IOptionRepository optionRepository)
        {
            _optionRepository = optionRepository;
            _indexRepository = indexRepository;
            _marketRuleRepository = marketRuleRepository;
        }

        /// <summary>
        /// Must run before any other member. The awaited completed task only keeps the method
        /// asynchronous.
        /// </summary>
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _connection = connection;
            _helper = new DatabaseHelper(_connection);
            await Task.FromResult(0).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns at most 100 suggestions. Product hits on Reference or ENumber are merged per
        /// code, and matched words from descriptions, search words and categories have trailing
        /// punctuation trimmed. A word and its plural with "s" collapse into one entry. Returns
        /// empty when the index is not ready, the input is blank, or the query fails; cancellation
        /// is rethrown.
        /// </summary>
        public async Task<List<SearchResult>> SuggestWordsAsync(string termsOrWords, bool useENumber, int language,
            int tokenApproximateCount, CancellationToken cancellationToken)
        {
            var resultList = new List<SearchResult>();
            if (!await CheckFtsReadyAsync().ConfigureAwait(false)
                || string.IsNullOrWhiteSpace(termsOrWords))
            {
                return resultList;
            }

            // Example: "ball valve" becomes "ball* valve*", so every word matches as a prefix.
            string term = GetSearchPatternForFts(termsOrWords);
            string enumberMatch = "";
            string query = null;

            try
            {
                // One " and snippet(...) not like 'w'" clause per stop word, concatenated and
                // spliced into the category branch through {1}. Category snippets equal to a stop
                // word are dropped.
                string customQuery = FtsScripts.ConstantStopWords
                    .Select(w => " and snippet(FTSCategory, '', '', '', -1, 1) not like '{0}'".FormatWith(w))
                    .Aggregate((a, b) => a + b);

                // With ENumbers displayed, the query also matches the ENumber column against a
                // pattern with spaces, dots and hyphens removed, the same form the populate step
                // stores.
                if (_marketRuleRepository.GetMarketRule().DisplayENumber)
                {
                    enumberMatch = GetSearchPatternForENumber(termsOrWords);

                    // Source 1 rows are direct product hits. offsets() starts with the index of
                    // the matched column, so '1 ' means the hit was in Reference (column 1) and '4
                    // ' in ENumber (column 4); the other code is blanked. Source 2 rows carry only
                    // the lowercased one-token snippet of the matched word. Ordering puts product
                    // hits before words.
                    query = @"
            SELECT DISTINCT [ProductId], [Reference], [ENumber], [MatchingWord]
            FROM
            (
                SELECT 1 [Source], [ProductId],
                case when (substr(offsets(FTSProduct), 1, 2) = '1 ') then [Reference] else '' end as [Reference],
                case when (substr(offsets(FTSProduct), 1, 2) = '4 ') then [ENumber] else '' end as [ENumber],
                null [MatchingWord]
                FROM [FTSProduct]
                WHERE ([Reference] MATCH @term and [language]=@language) OR ([ENumber] MATCH @enumberMatch and [language]=@language)
    
                union all
    
                SELECT 2, null, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [Description] MATCH @term and [language]=@language
                union all
                SELECT 2, null, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [SearchWords] MATCH @term and [language]=@language
    
                union all
    
                SELECT 2, null, null, null, lower(snippet(FTSCategory, '', '', ' ', -1, {0}))
                FROM FTSCategory 
                WHERE
                [FTSCategory] MATCH @term and [language]=@language
                and (1=1  {1})
            ) tmp
            order by Source asc, MatchingWord asc, UPPER(Reference) asc
            limit 100";
                }
                else
                {
                    // Same shape without the ENumber column, so a Reference hit needs no offsets()
                    // check.
                    query = @"
            SELECT DISTINCT [ProductId], [Reference], [MatchingWord]
            from
            (
                SELECT 1 [Source], [ProductId], [Reference], null [MatchingWord]
                FROM [FTSProduct]
                WHERE ([Reference] MATCH @term and [language]=@language)
    
                union all
    
                SELECT 2, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [Description] MATCH @term and [language]=@language
                union all
                SELECT 2, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [SearchWords] MATCH @term and [language]=@language
    
                union all
    
                SELECT 2, null, null, lower(snippet(FTSCategory, '', '', ' ', -1, {0}))
                FROM FTSCategory 
                WHERE
                [FTSCategory] MATCH @term and [language]=@language
                and (1=1  {1})
            ) tmp
            order by Source asc, MatchingWord asc, UPPER(Reference) asc
            limit 100";
                }

                // {0} becomes the snippet token count for category matches, and {1} becomes the
                // stop-word clauses.
                var finalQuery = query.FormatWith(tokenApproximateCount, customQuery);

                cancellationToken.ThrowIfCancellationRequested();

                // In deep mode the language parameter is English whatever the caller passes.
                List<SearchResult> list =
                    await
                        _connection.QueryWithNamesAsync<SearchResult>(finalQuery, new Dictionary<string, object>()
                        {
                            {"@term", term},
                            {"@enumberMatch", enumberMatch},
                            {"@language", _isDeepValvovan ? (int) Language.English : language},
                        }, cancellationToken).ConfigureAwait(false);

                if (list == null || list.Count == 0)
                {
                    return new List<SearchResult>();
                }

                var listWithoutWord = new List<SearchResult>();
                var listWithWord = new List<SearchResult>();

                // A null MatchingWord marks a Source 1 product hit; everything else is a word
                // suggestion.
                foreach (SearchResult r in list)
                {
                    if (r.MatchingWord == null)
                    {
                        listWithoutWord.Add(r);
                        continue;
                    }

                    // Trailing characters are tested on a diacritic-stripped copy so an accented
                    // final letter counts as a letter. The copy and the shown word are shortened
                    // one character at a time together; for example "valve," becomes "valve".
                    string matchToCheck = NormalizeString(r.MatchingWord);
                    while (matchToCheck.Length > 0
                        && !Regex.Match(matchToCheck[matchToCheck.Length - 1].ToString(), @"^[A-Za-z0-9]$").Success)
                    {
                        matchToCheck = matchToCheck.Substring(0, matchToCheck.Length - 1);
                        r.MatchingWord = r.MatchingWord.Substring(0, r.MatchingWord.Length - 1);
                    }

                    listWithWord?.Add(r);
                }

                // Rows with a non-null Reference are grouped case-insensitively, and the key is
                // upper-cased into the result. A single-row group keeps its ProductId; a larger
                // group gets ProductIds and a null ProductId. Example: "ab12" for products 5 and 9
                // gives Reference "AB12" with ProductIds [5, 9].
                if (listWithoutWord.Any())
                {
                    var duplicateReferenceResults =
                        listWithoutWord.Where(r => r.Reference != null)
                            .GroupBy(r => r.Reference.ToUpperInvariant())
                            .ToDictionary(g => g.Key, g => g.ToList())
                            .Select(g =>
                            {
                                var searchResult = new SearchResult
                                {
                                    Reference = g.Key,
                                    ENumber = null
                                };
                                searchResult.ProductIds = g.Value.Count == 1
                                    ? null
                                    : g.Value.Select(e => e.ProductId.Value).ToList();
                                searchResult.ProductId = g.Value.Count != 1 ? (int?) null : g.Value[0].ProductId;
                                return searchResult;
                            });

                    // Same grouping for ENumber, with Reference left null.
                    var duplicateENumberResults =
                        listWithoutWord.Where(en => en.ENumber != null)
                            .GroupBy(en => en.ENumber.ToUpperInvariant())
                            .ToDictionary(g => g.Key, g => g.ToList())
                            .Select(g =>
                            {
                                var searchResult = new SearchResult
                                {
                                    Reference = null,
                                    ENumber = g.Key
                                };
                                searchResult.ProductIds = g.Value.Count == 1
                                    ? null
                                    : g.Value.Select(e => e.ProductId.Value).ToList();
                                searchResult.ProductId = g.Value.Count != 1 ? (int?) null : g.Value[0].ProductId;
                                return searchResult;
                            });

                    // The reference and ENumber groupings replace the raw product hits.
                    listWithoutWord = duplicateReferenceResults.Union(duplicateENumberResults).ToList();
                }

                // With no word suggestions, only the merged product hits are returned.
                if (listWithWord == null || listWithWord.Count == 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    return listWithoutWord;
                }

                // Sorting puts a singular before its plural, for example "valve" before "valves",
                // so the loop below keeps the shorter form.
                listWithWord = listWithWord.OrderBy(r => r.MatchingWord).ToList();

                // Lookup from lowercased word to every row carrying it, used to drop duplicates
                // and plurals.
                var groups = listWithWord
                    .GroupBy(r => r.MatchingWord.ToLowerInvariant())
                    .ToDictionary(g => g.Key, g => g.ToList());

                var finalList = new List<SearchResult>();

                // Each pass keeps the first remaining row and removes every row whose word equals
                // it or equals it plus "s". Sorted ["valve", "valve", "valves", "valveset"]: the
                // first "valve" is kept, the other "valve" and "valves" go, and "valveset" is kept
                // on the next pass.
                while (listWithWord.Count > 0)
                {
                    SearchResult result = listWithWord[0];

                    finalList.Add(result);
                    string matchingWord = result.MatchingWord.ToLowerInvariant();

                    List<SearchResult> matchedList;
                    if (groups.TryGetValue(matchingWord + "s", out matchedList))
                    {
                        listWithWord.RemoveAll(matchedList.Contains);
                    }

                    if (groups.TryGetValue(matchingWord, out matchedList))
                    {
                        listWithWord.RemoveAll(matchedList.Contains);
                    }

                    // Removing the kept row itself guarantees the list shrinks on every pass.
                    listWithWord.Remove(result);
                }

                cancellationToken.ThrowIfCancellationRequested();
                // Product hits come first, then the deduplicated word suggestions.
                return listWithoutWord.Union(finalList).ToList();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                return new List<SearchResult>();
            }
        }

        /// <summary>
        /// Returns up to limit categories in the requested language. Order is the first character
        /// of offsets(), the index of the first matched column, and sorting by offsets() then Level
        /// puts lower column indexes and shallower categories first. Joining Categories supplies
        /// ParentId and Level. Returns empty when the index is not ready or the query fails.
        /// </summary>
        public async Task<List<ProductOrCategoryMatchResult>> SearchCategoriesAsync(string term, int language, int limit)
        {
            if (!await CheckFtsReadyAsync().ConfigureAwait(false))
            {
                return new List<ProductOrCategoryMatchResult>();
            }

            var resultList = new List<ProductOrCategoryMatchResult>();

            string pattern = GetSearchPatternForFts(term);

            try
            {
                var categories = await _connection.QueryWithNamesAsync<ProductOrCategoryMatchResult>(@"           
            SELECT substr(offsets(FTSCategory),1,1) [Order], fts.CategoryId [Id], c.ParentId, fts.CategoryName [Name], c.Level
            FROM FTSCategory fts
            INNER JOIN Categories c on fts.CategoryId=c.Id
            WHERE FtsCategory match @term and language = @language
            order by offsets(FTSCategory), [Level]
            limit @limit",
                new Dictionary<string, object>
                {
                        {"@term", pattern},
                        {"@language", _isDeepValvovan ? (int) Language.English : language},
                        {"@limit", limit},
                })
                .ConfigureAwait(false);

                if (categories != null
                    && categories.Any())
                {
                    resultList.AddRange(categories);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return resultList;
        }

        /// <summary>
        /// Description hits (Source 2) sort before SearchWords hits (Source 3). DISTINCT covers Id,
        /// Name and MatchingWord, so a product can repeat with a different matched word. Returns
        /// empty when the index is not ready, no rows match, or the query fails.
        /// </summary>
        public async Task<List<ProductOrCategoryMatchResult>> SearchProductsAsync(string term, int language, int limit)
        {
            if (!await CheckFtsReadyAsync().ConfigureAwait(false))
            {
                return new List<ProductOrCategoryMatchResult>();
            }

            string pattern = GetSearchPatternForFts(term);

            try
            {
                List<ProductOrCategoryMatchResult> products =
                    await _connection.QueryWithNamesAsync<ProductOrCategoryMatchResult>(@"
            
            SELECT DISTINCT [ProductId] as [Id], [Description] as [Name], [MatchingWord]
            
            from (
            
            SELECT 2 [Source], ProductId, Description, lower(snippet(FTSProduct, '', '', ' ', -1, 1)) as [MatchingWord]
                FROM [FTSProduct]
                WHERE [Description] MATCH @term and [language]=@language
    
                union all
    
                SELECT 3 [Source], ProductId, Description, lower(snippet(FTSProduct, '', '', ' ', -1, 1)) as [MatchingWord]
                FROM [FTSProduct]
                WHERE [SearchWords] MATCH @term and [language]=@language            
            ) tmp
            order by Source asc, MatchingWord asc, UPPER(Description) asc
            limit @limit",
                        new Dictionary<string, object>
                        {
                            {"@term", pattern},
                            {"@language", _isDeepValvovan ? (int) Language.English : language},
                            {"@limit", limit},
                        }).ConfigureAwait(false);

                if (products != null
                    && products.Any())
                {
                    return products;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return new List<ProductOrCategoryMatchResult>();
        }

        public async Task<int> CountSearchProductsAsync(string term, int language)
        {
            if (!await CheckFtsReadyAsync().ConfigureAwait(false))
            {
                return 0;
            }

            string pattern = GetSearchPatternForFts(term);

            try
            {
                return await _connection.ExecuteScalarAsync<int>(@"           
            SELECT count(*)
            FROM FTSProduct fts
            WHERE FTSProduct match @term and language = @language",
                    pattern,
                    _isDeepValvovan ? (int) Language.English : language)
                    .ConfigureAwait(false);
            }
            catch (Exception)
            {
                // ignored
            }

            return 0;
        }

        /// <summary>
        /// Rebuilds the full-text tables. Products are filled first, then categories, each in
        /// batches of numberOfPopulatedItemsPerIteration rows with defaultDelay between full
        /// batches. Progress counters are written to the options after every batch. On success the
        /// index is marked populated and the options are saved.
        /// </summary>
        public async Task PopulateFTSAsync(int defaultDelay = ConstantDefaultFTSDelayInMs,
            int numberOfPopulatedItemsPerIteration = ConstantNumberOfPopulatedItemsPerIteration, bool populateCategories = true, bool populateProducts = true)
        {
            // A run already in progress makes this call return at once.
            if (_populatingFTS)
            {
                return;
            }

            try
            {
                _populatingFTS = true;

                // A finished earlier run means this call is a full rebuild, so the progress
                // counters restart at zero.
                if (_optionRepository.IsFtsPopulated)
                {
                    _optionRepository.IsFtsPopulated = false;
                    _optionRepository.FullFtsCategoryIteration = 0;
                    _optionRepository.FullFtsProductIteration = 0;
                    _optionRepository.FtsProductDescriptionIteration = 0;
                }

                // Runs before any batch. The product insert names indexes in INDEXED BY clauses,
                // and SQLite rejects such a statement when the named index does not exist.
                await _indexRepository.CreateAllIndexesAsync().ConfigureAwait(false);

                // Tables are dropped and recreated only on a fresh start, when both counters are
                // zero. A resumed run keeps the rows already inserted.
                if (_optionRepository.FullFtsProductIteration == 0
                    && _optionRepository.FullFtsCategoryIteration == 0)
                {
                    // unicode61 with remove_diacritics=1 folds accents, so accented and plain
                    // spellings match. It is only used when the probe succeeds.
                    bool supportsTokenizer = await CanUseFtsUnicode61TokenizerAsync().ConfigureAwait(false);

                    // The drops and creates run in one transaction. FTSCategory is always
                    // recreated; FTSProduct only when products are populated. languageid=Language
                    // makes Language the column the queries filter with language = @language.
                    await _connection.RunInTransactionAsync(conn =>
                    {
                        if (populateProducts)
                        {
                            conn.Execute(" drop table if exists [FTSProduct]; ");
                            conn.Execute(@"CREATE VIRTUAL TABLE IF NOT EXISTS [FTSProduct] USING fts4 (ProductId, Reference, Description, SearchWords, ENumber, languageid=Language {0});"
                            .FormatWith(supportsTokenizer ? ", tokenize=unicode61 \'remove_diacritics=1\'" : ""));
                        }

                        conn.Execute(" drop table if exists [FTSCategory]; ");
                        conn.Execute(@"CREATE VIRTUAL TABLE IF NOT EXISTS [FTSCategory] USING fts4 (CategoryID, CategoryName, MarketingTexts, languageid=Language {0});"
                        .FormatWith(supportsTokenizer ? ", tokenize=unicode61 \'remove_diacritics=1\'" : ""));
                    }).ConfigureAwait(false);
                }

                if (populateProducts)
                {
                    // Base INSERT…SELECT without ordering or paging; each batch appends them.
                    string queryPart = await GetFtsProductQueryPartAsync().ConfigureAwait(false);

                    int ftsProductIteration = _optionRepository.FullFtsProductIteration;

                    // Starts from the stored counter. Each batch pages the joined rows ordered by
                    // product Id; with take 500 and iteration 3 the batch is LIMIT 1500, 500.
                    // Offsets count joined rows, not products, because a product can produce one
                    // row per description language.
                    while (ftsProductIteration >= 0)
                    {
                        int take = numberOfPopulatedItemsPerIteration;

                        string scriptProducts = @"
                {0}
                ORDER BY p.Id LIMIT {1}, {2}".FormatWith(queryPart, take * ftsProductIteration, take);

                        int affectedRows = await _connection.ExecuteAsync(scriptProducts).ConfigureAwait(false);

                        // The counter is saved after each batch, so a restarted run continues at
                        // the next offset.
                        _optionRepository.FullFtsProductIteration = ++ftsProductIteration;

                        // A short batch means the source is exhausted, so the counter keeps its
                        // final value until the run succeeds, and the loop stops. An exact
                        // multiple of the batch size costs one extra empty batch.
                        if (affectedRows < take)
                        {
                            ftsProductIteration = -1;
                        }
                        else
                        {
                            await Task.Delay(defaultDelay).ConfigureAwait(false);
                        }
                    }
                }

                if (populateCategories)
                {
                    // Same batching for categories. Unlike products, the counter returns to 0
                    // after the final short batch.
                    int ftsCategoryIteration = _optionRepository.FullFtsCategoryIteration;

                    while (ftsCategoryIteration >= 0)
                    {
                        int take = numberOfPopulatedItemsPerIteration;

                        // Inserts one row per category name and language, with that language's
                        // details text when present. Rows where both texts are null are skipped.
                        int affectedRows =
                            await _connection.ExecuteAsync(@"
                 INSERT into FTSCategory (CategoryId,  CategoryName, MarketingTexts,  Language)
                 SELECT c.ID, cn.[Value] as [Name], cd.[Value] as [MarketText], cn.[Language] as [Language]
                 FROM Categories c
                 inner join CategoryNames cn on (c.Id= cn.CategoryID)
                 left join CategoryDetails cd on (c.Id = cd.CategoryId and cd.[language]=cn.[Language])
                 WHERE (cd.[Value] is not null or cn.[Value] is not null) 
                 ORDER BY c.Id LIMIT {0}, {1}".FormatWith(take*ftsCategoryIteration, take)).ConfigureAwait(false);

                        _optionRepository.FullFtsCategoryIteration = ++ftsCategoryIteration;

                        if (affectedRows < take)
                        {
                            _optionRepository.FullFtsCategoryIteration = 0;
                            ftsCategoryIteration = -1;
                        }
                        else
                        {
                            await Task.Delay(defaultDelay).ConfigureAwait(false);
                        }
                    }
                }

                // The cached product query is dropped so the next run rebuilds it from the current
                // market rule and feature Id.
                _ftsProductsQueryPart = null;
                _optionRepository.IsFtsPopulated = true;
                _optionRepository.SaveOptions();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Cleared even on failure so a later call can retry.
                _populatingFTS = false;
            }
        }

        /// <summary>
        /// After this, InitializeAsync must run again before any query.
        /// </summary>
        public void Reset()
        {
            _connection = null;
        }

        /// <summary>
        /// Selects deep mode for later queries and for the next build of the product insert.
        /// </summary>
        public void SetupRepository(bool isDeepValvovan)
        {
            _isDeepValvovan = isDeepValvovan;
        }

        /// <summary>
        /// Rejects SQLite versions below 3.7.13, parsed with Version. Otherwise it probes by
        /// creating a temp FTS4 table with the unicode61 tokenizer; any failure means the tokenizer
        /// is not used.
        /// </summary>
        private async Task<bool> CanUseFtsUnicode61TokenizerAsync()
        {
            string sqliteVersion = await _connection.ExecuteScalarAsync<string>("SELECT sqlite_version()")
                .ConfigureAwait(false);

            var currentVersion = new Version(sqliteVersion);

            var minimumVersion = new Version("3.7.13");

            if (currentVersion < minimumVersion)
            {
                return false;
            }

            // Each probe gets its own table name, for example temp.testunicode61_2 on the second
            // probe, so it does not collide with a table left by an earlier probe.
            Interlocked.Increment(ref _tokenizerCheckCounter);

            try
            {
                await _connection.ExecuteAsync(
                    "CREATE VIRTUAL TABLE temp.testunicode61_{0} USING fts4 (Test, tokenize=unicode61 \'remove_diacritics=1\')"
                        .FormatWith(_tokenizerCheckCounter)).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds once and caches the INSERT…SELECT used by every product batch. The search-words
        /// feature Id is looked up by its Type.
        /// </summary>
        private async Task<string> GetFtsProductQueryPartAsync()
        {
            if (_ftsProductsQueryPart == null)
            {
                MarketRule marketRule = _marketRuleRepository.GetMarketRule();

                string productDescriptionTable = GetProductDescriptionSourceTable(marketRule.UseProductShortDescription);

                // The index name must belong to the chosen description table for INDEXED BY to be
                // accepted.
                string index = marketRule.UseProductShortDescription
                    ? "idx_productshortdescriptions_product_lang"
                    : "idx_productdescriptions_product_lang";

                int searchWordsFeature =
                    await
                        _connection.ExecuteScalarAsync<int>("select Id from Features where Type=@searchWordsFeature",
                            "TEXTESEARCHWORDS").ConfigureAwait(false);

                // ENumbers are stored without dots, spaces or hyphens, the same characters
                // GetSearchPatternForENumber strips from search text. "E 12.3-4" is stored as
                // "E1234".
                string eNumberValue = marketRule.DisplayENumber
                    ? "REPLACE(REPLACE(REPLACE(p.ENumber, \'.\', \'\'), ' ' , ''), '-', '')"
                    : "NULL";

                // Deep mode takes the description from the Products column chosen by the market
                // rule, and no Language value is inserted.
                string sql = @"
                INSERT into FTSProduct (ProductId, Reference, Description, SearchWords, ENumber)
                select p.Id, p.Reference, p.{1}, pf.Value [SearchWords], {0}
                from Products p
                left join PFeatures pf INDEXED BY idx_pfeatures_feature_and_product on (pf.ProductId = p.Id and pf.FeatureId = {2})";

                if(_isDeepValvovan)
                {
                    string description = marketRule.UseProductShortDescription
                        ? "ShortDescription"
                        : "Description";

                    _ftsProductsQueryPart = sql.FormatWith(eNumberValue, description, searchWordsFeature);
                }
                else
                {
                    // Otherwise one row is produced per product per description language, joined
                    // to the search-words value in the same language. A product with no
                    // description still yields one row, with null description and language.
                    sql = @"
                INSERT into FTSProduct (ProductId, Reference, Description, SearchWords, ENumber, Language)
                select p.Id, p.Reference, pd.Value [Description], pfv.Value [SearchWords], {0}, pd.[Language] as [Language]
                from Products p
                left join {1} pd INDEXED BY {2} on (pd.ProductId = p.Id)
                left join PFeatures pf INDEXED BY idx_pfeatures_feature_and_product on (pf.ProductId = p.Id and pf.FeatureId = {3})
                left join PFeatureValues pfv INDEXED BY idx_pfeaturevalues_pfeature_lang on (pfv.PFeatureId = pf.Id and pfv.[language]=pd.[Language])";
                    
                    _ftsProductsQueryPart = sql.FormatWith(eNumberValue, productDescriptionTable, index, searchWordsFeature);
                }
            }

            return _ftsProductsQueryPart;
        }

        /// <summary>
        /// Both tables must exist for the index to be usable.
        /// </summary>
        private async Task<bool> HasFTSTablesAsync()
        {
            if (!await _helper.TableExistsAsync("FTSCategory").ConfigureAwait(false))
            {
                return false;
            }

            if(!await _helper.TableExistsAsync("FTSProduct").ConfigureAwait(false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When a table is missing, starts PopulateFTSAsync on a background task without awaiting
        /// it and reports unavailable, so the current caller gets empty results.
        /// </summary>
        private async Task<bool> FTSAvailableCheckAsync()
        {
            if (await HasFTSTablesAsync().ConfigureAwait(false))
            {
                return true;
            }

            // If does not have fts, lets postpone this delay process.
            Task.Run(async () =>
            {
                try
                {
                    await PopulateFTSAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // ignored
                }
            }).Forget();

            return false;
        }

        /// <summary>
        /// Ready requires the options to report a finished build, or a build in progress, plus both
        /// tables. During a build, queries can see partly filled tables.
        /// </summary>
        private async Task<bool> CheckFtsReadyAsync()
        {
            if (!_optionRepository.IsFtsPopulated 
                && !_populatingFTS)
            {
                return false;
            }

            // If does not have fts, lets postpone this delay process.
            if (!await FTSAvailableCheckAsync().ConfigureAwait(false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same steps as EncodingHelper.NormalizeString: decompose, drop non-spacing marks,
        /// recompose, so "Vanné" becomes "Vanne".
        /// </summary>
        private string NormalizeString(string text)
        {
            string normalized = text.Normalize(NormalizationForm.FormD);

            var stringBuilder = new StringBuilder();
            foreach (char ch in normalized)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(ch);
                }
            }

            string resultText = stringBuilder.ToString();

            resultText = resultText.Normalize(NormalizationForm.FormC);

            return resultText;
        }

        /// <summary>
        /// Splits on spaces only, drops empty entries, and suffixes each word with '*': "  ball
        /// valve" becomes "ball* valve*". Blank input gives "*".
        /// </summary>
        private string GetSearchPatternForFts(string terms)
        {
            var words = terms.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
            return string.Join("* ", words) + "*";
        }

        /// <summary>
        /// The table name is spliced into the product insert and must match the index chosen beside
        /// it.
        /// </summary>
        private static string GetProductDescriptionSourceTable(bool useShortDescription)
        {
            return useShortDescription
                ? "ProductShortDescriptions"
                : "ProductDescriptions";
        }

        /// <summary>
        /// Drops spaces, hyphens and dots and appends '*' for a prefix match: "E 12.3-" becomes
        /// "E123*".
        /// </summary>
        private string GetSearchPatternForENumber(string terms)
        {
            _enumberPatternHelper.Clear();

            foreach (char c in terms)
            {
                switch (c)
                {
                    case ' ':
                        continue;
                    case '-':
                        continue;
                    case '.':
                        continue;
                    default:
                        _enumberPatternHelper.Append(c);
                        break;
                }
            }

            _enumberPatternHelper.Append('*');

            return _enumberPatternHelper.ToString();
        }
    }
}
