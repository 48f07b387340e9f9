/*
 * Answers product, category, search and status-rule queries against one SQLite database, switching
 * between two schemas on the _isDeepValvovan flag. InitializeAsync supplies the connection and
 * SetupRepository supplies the flag, so both must run before any query; Reset drops the
 * connection, and InitializeAsync must run again after it. The non-Deep schema keeps texts in
 * ProductDescriptions and ProductShortDescriptions and a single CategoryId on Products. The Deep
 * schema keeps Description and ShortDescription on Products, links categories through
 * CategoryProduct and maps old ids through LegacyProductMapping. The two search methods load a
 * full list into a field on first use and filter it in memory after that.
 */
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Extensions;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Valvovan.Repository.Implementation
{
    /// <summary>
    /// Read-only product access over one SQLite connection. Every public query picks between two
    /// schemas through _isDeepValvovan, so a change to one query text usually needs the matching change
    /// in its Deep counterpart.
    /// </summary>
    public class ValvovanProductRepository : ISqliteRepository, IValvovanProductRepository, IResetRepository, ISetupValvovanRepository
    {
        #region Constants
        private const string ConstantDuplicateProductsInfoQuery = @"
            SELECT p.Id as [ItemId],
            case
            when @shortDescription=0 then ifnull(cn.[Value],  psd.[Value])
            else ifnull(cn.[Value],  pd.[Value])
            end as [Text],
            MarketStatus as [MarketStatus]
            FROM [Products] p
            LEFT JOIN [Categories] c on p.CategoryId = c.Id
            LEFT JOIN [CategoryNames] cn on c.id = cn.CategoryId and cn.[Language] = @language
            LEFT JOIN [ProductShortDescriptions] psd on p.id = psd.ProductId and psd.[Language] = @language
            LEFT JOIN [ProductDescriptions] pd on p.Id = pd.ProductId and pd.[Language] = @language
            WHERE p.Id in ({0})";

        /// <summary>
        /// Categories come through CategoryProduct, so a product linked to several categories
        /// yields one row per link. The fallback text is read from the Products columns.
        /// </summary>
        private const string ConstantDuplicateProductsInfoDeepQuery = @"
            SELECT p.Id as [ItemId],
            case
            when @shortDescription=0 then ifnull(cn.[Value],  p.ShortDescription)
            else ifnull(cn.[Value],  p.Description)
            end as [Text],
            MarketStatus as [MarketStatus]
            FROM [Products] p
            LEFT JOIN CategoryProduct cp on p.Id = cp.ProductId
            LEFT JOIN [CategoryNames] cn on cp.CategoryId = cn.CategoryId and cn.[Language] = @language
            WHERE p.Id in ({0})";

        /// <summary>
        /// Ends in "WHERE " so callers append a condition. The INNER JOINs drop any product that
        /// lacks either description row, and no language filter is applied.
        /// </summary>
        private const string ConstantProductDefaultQuery = @"
            SELECT pr.*, ds.Value[Description], shdr.Value[ShortDescription]
            FROM Products pr
            INNER JOIN ProductDescriptions ds ON ds.ProductId = pr.Id
            INNER JOIN ProductShortDescriptions shdr ON shdr.ProductId = pr.Id
            WHERE ";

        /// <summary>
        /// The LEFT JOINs keep products with no category link, whose CategoryName is then null. A
        /// product with several links or names returns several rows.
        /// </summary>
        private const string ConstantProductDefaultDeepQuery = @"
            SELECT pr.*, catNames.Value[CategoryName]
            FROM Products pr
            LEFT JOIN CategoryProduct cp On pr.Id = cp.ProductId
            LEFT JOIN CategoryNames catNames On cp.CategoryId = catNames.CategoryId
            WHERE ";

        /// <summary>
        /// The comma join pairs each product row with each StatusRules row, which exposes
        /// sr.SearchOnly to the appended condition.
        /// </summary>
        private const string ConstantProductDefaultWithCategoryProductDeepQuery = @"
            SELECT pr.*, sr.SearchOnly
            FROM Products pr, StatusRules sr
            INNER JOIN CategoryProduct cp On pr.Id = cp.ProductId
            WHERE ";

        /// <summary>
        /// Adds CategoryName through the product's own CategoryId. The INNER JOIN omits products
        /// whose category has no name row.
        /// </summary>
        private const string ConstantProductWithCategoryQuery = @"
            SELECT pr.*, catNames.Value[CategoryName], ds.Value[Description], shdr.Value[ShortDescription]
            FROM Products pr
            INNER JOIN ProductDescriptions ds ON ds.ProductId = pr.Id
            INNER JOIN ProductShortDescriptions shdr ON shdr.ProductId = pr.Id
            INNER JOIN CategoryNames catNames On pr.CategoryId = catNames.CategoryId
            WHERE ";

        /// <summary>
        /// Deep counterpart joined through CategoryProduct; products with no category link or name
        /// are omitted.
        /// </summary>
        private const string ConstantProductWithCategoryDeepQuery = @"
            SELECT pr.*, catNames.Value[CategoryName]
            FROM Products pr
            INNER JOIN CategoryProduct cp On pr.Id = cp.ProductId
            INNER JOIN CategoryNames catNames On cp.CategoryId = catNames.CategoryId
            WHERE ";

        /// <summary>
        /// Full product list limited to products that have both description rows.
        /// </summary>
        private const string ConstantGetAllProductQuery = @"
            SELECT pr.*, ds.Value[Description], shdr.Value[ShortDescription]
            FROM Products pr
            INNER JOIN ProductDescriptions ds ON ds.ProductId = pr.Id
            INNER JOIN ProductShortDescriptions shdr ON shdr.ProductId = pr.Id";

        /// <summary>
        /// In the Deep schema the description columns live on Products, so no joins are needed.
        /// </summary>
        private const string ConstantGetAllProductDeepQuery = @"
            SELECT pr.*
            FROM Products pr";

        /// <summary>
        /// UNION removes duplicates across all three branches, so a value that is both a reference
        /// and a short description appears once. Only ENumber and the text branch filter out nulls.
        /// </summary>
        private const string ConstantGetAllSuggestionsInfosWithShortDescriptionQuery = @"
            SELECT pr.Reference[SuggestionResult]
            FROM Products pr
			UNION
            SELECT pr.ENumber[SuggestionResult]
            FROM Products pr
            WHERE pr.ENumber IS NOT NULL
			UNION
			SELECT shdr.Value[SuggestionResult]
            FROM ProductShortDescriptions shdr
            WHERE shdr.Value IS NOT NULL";

        /// <summary>
        /// Same suggestion set as the non-Deep query, with short descriptions read from the
        /// Products column.
        /// </summary>
        private const string ConstantGetAllSuggestionsInfosWithShortDescriptionDeepQuery = @"
            SELECT pr.Reference[SuggestionResult]
            FROM Products pr
			UNION
            SELECT pr.ENumber[SuggestionResult]
            FROM Products pr
            WHERE pr.ENumber IS NOT NULL
			UNION
			SELECT pr.ShortDescription[SuggestionResult]
            FROM Products pr
            WHERE pr.ShortDescription IS NOT NULL";

        /// <summary>
        /// Same as the short-description suggestion query, but with long descriptions from
        /// ProductDescriptions.
        /// </summary>
        private const string ConstantGetAllSuggestionsInfosWithDescriptionQuery = @"
            SELECT pr.Reference[SuggestionResult]
            FROM Products pr
			UNION
            SELECT pr.ENumber[SuggestionResult]
            FROM Products pr
            WHERE pr.ENumber IS NOT NULL
			UNION
			SELECT dr.Value[SuggestionResult]
            FROM ProductDescriptions dr
            WHERE dr.Value IS NOT NULL";

        /// <summary>
        /// Deep long-description suggestions, read from Products.Description.
        /// </summary>
        private const string ConstantGetAllSuggestionsInfosWithDescriptionDeepQuery = @"
            SELECT pr.Reference[SuggestionResult]
            FROM Products pr
			UNION
            SELECT pr.ENumber[SuggestionResult]
            FROM Products pr
            WHERE pr.ENumber IS NOT NULL
			UNION
			SELECT pr.Description[SuggestionResult]
            FROM Products pr
            WHERE pr.Description IS NOT NULL";

        /// <summary>
        /// Loads only the columns the in-memory product search reads. Products without a short
        /// description or a category name are left out.
        /// </summary>
        private const string ConstantGetAllProductInfosWithShortDescriptionQuery = @"
            SELECT pr.Id, pr.CategoryId, catNames.Value[CategoryName], pr.Reference, pr.ENumber, shdr.Value[ShortDescription]
            FROM Products pr
            INNER JOIN ProductShortDescriptions shdr ON shdr.ProductId = pr.Id
            INNER JOIN CategoryNames catNames On pr.CategoryId = catNames.CategoryId";

        /// <summary>
        /// Deep search rows come one per category link, so a product can appear more than once;
        /// GetSearchProductsResultsAsync later keeps one row per Id.
        /// </summary>
        private const string ConstantGetAllProductInfosWithShortDescriptionDeepQuery = @"
            SELECT pr.Id, catNames.Value[CategoryName], pr.Reference, pr.ENumber, pr.ShortDescription
            FROM Products pr
            INNER JOIN CategoryProduct cp ON cp.ProductId = pr.Id
            INNER JOIN CategoryNames catNames On cp.CategoryId = catNames.CategoryId";

        /// <summary>
        /// Long-description variant of the search list.
        /// </summary>
        private const string ConstantGetAllProductInfosWithDescriptionQuery = @"
            SELECT pr.Id, pr.CategoryId, catNames.Value[CategoryName], pr.Reference, pr.ENumber, ds.Value[Description]
            FROM Products pr
            INNER JOIN ProductDescriptions ds ON ds.ProductId = pr.Id
            INNER JOIN CategoryNames catNames On pr.CategoryId = catNames.CategoryId";

        /// <summary>
        /// Also selects cp.CategoryId, which the short-description Deep variant does not.
        /// </summary>
        private const string ConstantGetAllProductInfosWithDescriptionDeepQuery = @"
            SELECT pr.Id, catNames.Value[CategoryName], pr.Reference, pr.ENumber, pr.Description, cp.CategoryId
            FROM Products pr
            INNER JOIN CategoryProduct cp ON cp.ProductId = pr.Id
            INNER JOIN CategoryNames catNames On cp.CategoryId = catNames.CategoryId";

        /// <summary>
        /// Callers append "CategoryId = ?" or "ProductId = ?".
        /// </summary>
        private const string ConstantProductCategoryDefaultQuery = @"
            SELECT * FROM CategoryProduct
            WHERE ";

        /// <summary>
        /// Callers append "Id = ?", which matches the old product id.
        /// </summary>
        private const string ConstantNewProductIdLegacyProductMappingDeepQuery = @"
            SELECT *
            FROM LegacyProductMapping
            WHERE ";

        /// <summary>
        /// Only the first row is used by every caller that reads its values.
        /// </summary>
        private const string ConstantStatusRulesSearchOnlyDeepQuery = @"
            Select *
            FROM StatusRules";

        #endregion
        #region Fields

        /// <summary>
        /// Set by InitializeAsync and cleared by Reset.
        /// </summary>
        private SQLiteAsyncConnection _connection;

        /// <summary>
        /// Cache for GetSearchProductsResultsAsync. An empty list means "not loaded". Once filled,
        /// it is reused whatever useShortDescription is on later calls, until InitializeAsync
        /// replaces it.
        /// </summary>
        private IEnumerable<ValvovanProduct> _productsSearchInfos = new List<ValvovanProduct>();

        /// <summary>
        /// Cache for GetSearchSuggestionsResultsInProductsAsync, with the same empty-means-unloaded
        /// rule as _productsSearchInfos.
        /// </summary>
        private IEnumerable<Suggestion> _suggestionsSearchInfos = new List<Suggestion>();

        /// <summary>
        /// Selects every query pair; set only by SetupRepository.
        /// </summary>
        private bool _isDeepValvovan;

        /// <summary>
        /// Holds the id given to SaveProductId for a later GetSavedProductAsync.
        /// </summary>
        private int _productId;

        #endregion
        #region Methods - IValvovanProductRepository implementation
        /// <summary>
        /// Looks up by Products.Id. In the Deep schema it falls back to the legacy id mapping, and
        /// it returns null when nothing matches.
        /// </summary>
        public async Task<ValvovanProduct> FindByIdAsync(int id)
        {
            string constantQuery = _isDeepValvovan ? ConstantProductDefaultDeepQuery : ConstantProductDefaultQuery;

            string query = constantQuery + " pr.Id = ?";

            var queryContent = await _connection.QueryAsync<ValvovanProduct>(query, id);
            // A Deep product with several category rows yields several results; only the first is
            // kept.
            var product = queryContent.FirstOrDefault();


            // A miss in the Deep schema may be an old id. LegacyProductMapping is consulted once
            // and the query reruns with the mapped ProductId; no further mapping is tried.
            if (_isDeepValvovan && product == null)
            {
                var newProductId = await GetNewProductIdForDeepAsync(id);

                if (newProductId != null)
                {
                    queryContent = await _connection.QueryAsync<ValvovanProduct>(query, (int)newProductId);
                    product = queryContent.FirstOrDefault();
                }
            }

            return product;
        }

        /// <summary>
        /// Only stores the id; nothing is queried until GetSavedProductAsync.
        /// </summary>
        public void SaveProductId(int id)
        {
            _productId = id;
        }

        /// <summary>
        /// Unlike FindByIdAsync, this does not try the legacy mapping, so an old id saved in the
        /// Deep schema returns null.
        /// </summary>
        public async Task<ValvovanProduct> GetSavedProductAsync()
        {
            string constantQuery = _isDeepValvovan ? ConstantProductDefaultDeepQuery : ConstantProductDefaultQuery;
            string query = constantQuery + " pr.Id = ?";

            var queryContent = await _connection.QueryAsync<ValvovanProduct>(query, _productId);

            return queryContent.FirstOrDefault();
        }

        /// <summary>
        /// Returns the first matching row, or null.
        /// </summary>
        public async Task<ValvovanProduct> FindByReferenceAsync(string reference)
        {
            string deepQuery = @"
            SELECT pr.*, catNames.Value[CategoryName]
            FROM Products pr
            LEFT JOIN CategoryProduct cp On pr.Id = cp.ProductId
            LEFT JOIN CategoryNames catNames On cp.CategoryId = catNames.CategoryId
            WHERE pr.Reference = ?";
            // The non-Deep query also excludes products whose CategoryId is 9999999; the Deep
            // query has no such filter.
            string query = _isDeepValvovan ? deepQuery : @"
            SELECT pr.*, ds.Value[Description], shdr.Value[ShortDescription]
            FROM Products pr
            INNER JOIN ProductDescriptions ds ON ds.ProductId = pr.Id
            INNER JOIN ProductShortDescriptions shdr ON shdr.ProductId = pr.Id
            WHERE  pr.Reference = ? AND pr.CategoryId != 9999999";

            var queryContent = await _connection.QueryAsync<ValvovanProduct>(query, reference);
            return queryContent.FirstOrDefault();
        }

        /// <summary>
        /// Returns the full product list, which GetOrderedProductsByCategoryIdForDeepAsync scans in
        /// memory.
        /// </summary>
        public async Task<IEnumerable<ValvovanProduct>> GetAllAsync()
        {
            string constantQuery = _isDeepValvovan ? ConstantGetAllProductDeepQuery : ConstantGetAllProductQuery;
            return await _connection.QueryAsync<ValvovanProduct>(constantQuery);
        }

        /// <summary>
        /// The non-Deep path uses the category-joined query, so products without a category name
        /// are dropped. The result follows database order, not the order of the input list.
        /// </summary>
        public async Task<IEnumerable<ValvovanProduct>> GetProductsForMultipleIdAsync(IEnumerable<int> list)
        {
            string constantQuery = _isDeepValvovan ? ConstantProductDefaultDeepQuery : ConstantProductWithCategoryQuery;
            IList<int> idList = list.ToList();
            string query = constantQuery + " pr.Id in (" + String.Join(",", idList) + ")";

            // The Deep path rebuilds the query with mapped ids. For example, [5, 8] where only 5
            // maps to 50 becomes "pr.Id in (50,8)".
            if (_isDeepValvovan)
            {
                IList<int> newIdList = await GetNewProductsForMultipleIdForDeepAsync(idList);
                query = constantQuery + " pr.Id in (" + String.Join(",", newIdList) + ")";
            }

            return await _connection.QueryAsync<ValvovanProduct>(query);
        }

        /// <summary>
        /// Unlike GetProductsForMultipleIdAsync, this applies no legacy mapping and returns
        /// products in the order of the input ids. It returns an empty list when the input or the
        /// connection is null.
        /// </summary>
        public async Task<IEnumerable<ValvovanProduct>> GetLastVisitedProductsForMultipleIdAsync(IEnumerable<int> list)
        {
            if (list == null || _connection == null)
            {
                return new List<ValvovanProduct>();
            }

            string constantQuery = _isDeepValvovan ? ConstantProductDefaultDeepQuery : ConstantProductDefaultQuery;
            string query = constantQuery + " pr.Id in (" + String.Join(",", list) + ")";
            var productsStored = await _connection.QueryAsync<ValvovanProduct>(query);
            IList<ValvovanProduct> result = new List<ValvovanProduct>();

            // Also guards against an empty IN list result, such as when list has no ids.
            if (productsStored == null || productsStored != null && !productsStored.Any())
            {
                return result;
            }

            // The input order is kept. Ids with no stored product are skipped, and an id repeated
            // in the input adds the product again; for example, [3, 9, 3] with only 3 stored gives
            // [p3, p3].
            foreach (int id in list)
            {
                var product = productsStored.FirstOrDefault(storedProduct => storedProduct.Id == id);

                if (product != null)
                {
                    result.Add(product);
                }
            }

            return result;
        }

        /// <summary>
        /// The count is the number of rows the query returns, loaded in full. In the Deep query
        /// each product row is paired with every StatusRules row, so the count scales with the
        /// StatusRules row count.
        /// </summary>
        public async Task<int> GetProductsNumberByCategoryIdAsync(int id)
        {
            string deepQuery = @"
            SELECT pr.*, sr.SearchOnly
            FROM Products pr, StatusRules sr
            INNER JOIN CategoryProduct cp On pr.Id = cp.ProductId
            WHERE cp.CategoryId = ?";
            string query = _isDeepValvovan ? deepQuery : @"
            SELECT pr.*, ds.Value[Description], shdr.Value[ShortDescription]
            FROM Products pr
            INNER JOIN ProductDescriptions ds ON ds.ProductId = pr.Id
            INNER JOIN ProductShortDescriptions shdr ON shdr.ProductId = pr.Id
            WHERE pr.CategoryId = ?";

            var queryContent = await _connection.QueryAsync<ValvovanProduct>(query, id);
            return queryContent.Count;
        }

        public async Task<IEnumerable<ValvovanProduct>> GetByCategoryIdAsync(int id)
        {
            // The recursive CTE splits the paired SearchOnly value on commas. For "A,B" it starts
            // from ('', "A,B,"). SQLite's substr with start 0 returns one character fewer than the
            // length, so instr=2 gives 'A' with "B," left over, then 'B' with "" left over. Empty
            // values are then dropped, leaving A and B excluded.
            string deepQuery = @"
            SELECT pr.*, sr.SearchOnly
            FROM Products pr, StatusRules sr
            INNER JOIN CategoryProduct cp On pr.Id = cp.ProductId
            WHERE cp.CategoryId = ? AND pr.MarketStatus NOT IN (WITH split(value, str) AS(SELECT '', sr.SearchOnly || ',' UNION ALL SELECT substr(str, 0, instr(str, ',')), substr(str, instr(str, ',') + 1) FROM split WHERE str != '') SELECT value FROM split WHERE value!= '')";
            // The non-Deep path excludes a fixed list of MarketStatus codes written inline rather
            // than reading StatusRules.
            string query = _isDeepValvovan ? deepQuery : @"
            SELECT pr.*, ds.Value[Description], shdr.Value[ShortDescription]
            FROM Products pr
            INNER JOIN ProductDescriptions ds ON ds.ProductId = pr.Id
            INNER JOIN ProductShortDescriptions shdr ON shdr.ProductId = pr.Id
            WHERE pr.CategoryId = ? AND pr.MarketStatus NOT IN ('3D','3R','5A','5B','5C','5D','5F','5S','5V','7A')";

            return await _connection.QueryAsync<ValvovanProduct>(query, id);
        }

        /// <summary>
        /// Replacing both caches forces the next search call to reload from this connection. The
        /// awaited Task.FromResult only satisfies the async signature.
        /// </summary>
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _connection = connection;
            _productsSearchInfos = new List<ValvovanProduct>();
            _suggestionsSearchInfos = new List<Suggestion>();
            await Task.FromResult(0);
        }

        /// <summary>
        /// Lists other products in the same category, excluding the product itself through pr.Id !=
        /// productId. The category comes from GetCategoryByProductAsync, which reads the first
        /// CategoryProduct link in the Deep schema.
        /// </summary>
        public async Task<IEnumerable<ValvovanProduct>> GetRelatedProductsAsync(int productId)
        {
            var product = await FindByIdAsync(productId);
            var categoryId = await GetCategoryByProductAsync(product);
            // When the Deep product has no link, GetCategoryByProductIdAsync returns 9999999. The
            // condition then reads "!= 9999999 and = 9999999", which matches nothing, so the
            // result is empty.
            string deepQuery = ConstantProductDefaultWithCategoryProductDeepQuery + string.Format("cp.CategoryId != 9999999 and cp.CategoryId = {0} and pr.Id != {1}", categoryId, productId);

            string query = (_isDeepValvovan ? deepQuery : (ConstantProductDefaultQuery + string.Format("pr.CategoryId != 9999999 and pr.CategoryId = {0} and pr.Id != {1}", categoryId, productId)));

            return await _connection.QueryAsync<ValvovanProduct>(query);
        }

        /// <summary>
        /// On the first call, or after InitializeAsync, every suggestion is loaded using the
        /// current useShortDescription. Later calls only filter the cached strings.
        /// </summary>
        public async Task<IEnumerable<string>> GetSearchSuggestionsResultsInProductsAsync(string searchText, bool useShortDescription)
        {
            if (_suggestionsSearchInfos == null || (_suggestionsSearchInfos != null && !_suggestionsSearchInfos.Any()))
            {
                if (useShortDescription)
                {
                    string shortDescriptionQuery = _isDeepValvovan ? ConstantGetAllSuggestionsInfosWithShortDescriptionDeepQuery : ConstantGetAllSuggestionsInfosWithShortDescriptionQuery;
                    _suggestionsSearchInfos = await _connection.QueryAsync<Suggestion>(shortDescriptionQuery);
                }
                else
                {
                    string descriptionQuery = _isDeepValvovan ? ConstantGetAllSuggestionsInfosWithDescriptionDeepQuery : ConstantGetAllSuggestionsInfosWithDescriptionQuery;
                    _suggestionsSearchInfos = await _connection.QueryAsync<Suggestion>(descriptionQuery);
                }
            }

            // Matching is a case-insensitive substring test done by lowercasing both sides, and
            // Distinct removes repeats. For example, "ab" matches "XAB-1".
            return await Task.FromResult(_suggestionsSearchInfos.Select(suggestion => suggestion.SuggestionResult).Where(suggestion => suggestion.ToLower().Contains(searchText.ToLower())).Distinct());
        }

        /// <summary>
        /// Loads the search list once, then filters it in memory. Reference is always matched, the
        /// description column chosen by useShortDescription is matched, and ENumber is matched only
        /// when useENumber is true.
        /// </summary>
        public async Task<IEnumerable<ValvovanProduct>>GetSearchProductsResultsAsync(string searchText, bool useShortDescription, bool useENumber)
        {
            if (_productsSearchInfos == null || (_productsSearchInfos != null && !_productsSearchInfos.Any()))
            {
                if (useShortDescription)
                {
                    string shortDescriptionQuery = _isDeepValvovan ? ConstantGetAllProductInfosWithShortDescriptionDeepQuery : ConstantGetAllProductInfosWithShortDescriptionQuery;
                    _productsSearchInfos = await _connection.QueryAsync<ValvovanProduct>(shortDescriptionQuery);
                }
                else
                {
                    string descriptionQuery = _isDeepValvovan ? ConstantGetAllProductInfosWithDescriptionDeepQuery : ConstantGetAllProductInfosWithDescriptionQuery;
                    _productsSearchInfos = await _connection.QueryAsync<ValvovanProduct>(descriptionQuery);
                }
            }

            IEnumerable<ValvovanProduct> referenceMatches = new List<ValvovanProduct>();

            // Each Where is deferred, so the filters run when the caller enumerates the returned
            // sequence.
            referenceMatches = _productsSearchInfos.Where(product => (product.Reference != null) && product.Reference.ToLower().Contains(searchText.ToLower()));

            IEnumerable<ValvovanProduct> descriptionMatches = new List<ValvovanProduct>();
            IEnumerable<ValvovanProduct> eNumberMatches = new List<ValvovanProduct>();

            // Only the description column that the cached list was loaded with is filled. If the
            // cache was built with the other flag, this filter sees null values and matches
            // nothing.
            if (useShortDescription)
            {
                descriptionMatches = _productsSearchInfos.Where(product => (product.ShortDescription != null) && product.ShortDescription.ToLower().Contains(searchText.ToLower()));
            }
            else
            {
                descriptionMatches = _productsSearchInfos.Where(product => (product.Description != null) && product.Description.ToLower().Contains(searchText.ToLower()));
            }

            if (useENumber)
            {
                eNumberMatches = _productsSearchInfos.Where(product => (product.ENumber != null) && product.ENumber.ToLower().Contains(searchText.ToLower()));
            }
            // Grouping by Id leaves each product once, taking the row with the smallest Reference.
            // A product matching both by reference and by description, or having several Deep
            // category rows, is returned a single time.
            return await Task.FromResult(descriptionMatches.Concat(referenceMatches).Concat(descriptionMatches).Concat(eNumberMatches).GroupBy(x => x.Id, (key, g) => g.OrderBy(e => e.Reference).First()));
        }

        /// <summary>
        /// Builds a short label and market status for each id, with the language fixed at 1. A null
        /// or empty id list returns early because it would produce "in ()".
        /// </summary>
        public async Task<List<DuplicateSearchResult>> GetInfoForDuplicateProducts(List<int> productIds, bool shortDescription)
        {
            if (productIds == null || (productIds != null && !productIds.Any()))
            {
                return new List<DuplicateSearchResult>();
            }
            var parameters = new Dictionary<string, Object>()
            {
                { "@language", 1 },
                { "@shortDescription", shortDescription ? 1 : 0 }
            };

            List<DuplicateSearchResult> result = new List<DuplicateSearchResult>();
            try
            {
                var sqlids = String.Join(",", productIds);
                string deepQuery = _isDeepValvovan ? ConstantDuplicateProductsInfoDeepQuery : ConstantDuplicateProductsInfoQuery;
                // The only placeholder is {0}; CurrentCulture affects only how the joined id
                // string is inserted.
                var query = string.Format(System.Globalization.CultureInfo.CurrentCulture, deepQuery, sqlids);
                // The dictionary supplies @language and @shortDescription by name.
                // ConfigureAwait(false) means the rest of the method may run off the calling
                // context.
                result = await _connection.QueryWithNamesAsync<DuplicateSearchResult>(query, parameters)
                            .ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Any query failure becomes an empty list, so callers cannot tell an error from
                // having no matches.
                result = new List<DuplicateSearchResult>();
            }

            return result;
        }

        /// <summary>
        /// The Deep path orders by CategoryProduct.Position and filters by StatusRules in code; the
        /// non-Deep path orders by Products.Order after the SQL status filter.
        /// </summary>
        public async Task<IEnumerable<ValvovanProduct>> GetOrderedProductsByCategoryIdAsync(int categoryId)
        {
            if (_isDeepValvovan)
            {
                return await GetOrderedProductsByCategoryIdForDeepAsync(categoryId);
            }

            var filteredProductList = await GetByCategoryIdAsync(categoryId);
            return filteredProductList.OrderBy(product => product.Order);
        }

        /// <summary>
        /// In the non-Deep schema the category is read from the product itself. In the Deep schema
        /// it is read from the first CategoryProduct row, or 9999999 when there is none.
        /// </summary>
        public async Task<int> GetCategoryByProductAsync(ValvovanProduct product)
        {
            int result;
            if (_isDeepValvovan)
            {
                result = await GetCategoryByProductIdAsync(product.Id);
            }
            else
            {
                result = product.CategoryId;
            }

            return result;
        }

        #endregion
        #region Methods - IValvovanProductRepository implementation - Deep specific methods

        /// <summary>
        /// Runs one mapping query per id in input order, keeping the original id when no mapping
        /// exists; for example, [5, 8] with 5→50 gives [50, 8].
        /// </summary>
        public async Task<IList<int>> GetNewProductsForMultipleIdForDeepAsync(IEnumerable<int> list)
        {
            IList<int> newList = new List<int>();

            foreach (int id in list)
            {
                var newId = await GetNewProductIdForDeepAsync(id);
                newList.Add(newId ?? id);
            }

            return newList;
        }
        #endregion
        #region Methods - ISqliteRepository implementation

        /// <summary>
        /// Takes effect on the next query; the caches already filled keep rows from the previous
        /// schema until InitializeAsync.
        /// </summary>
        public void SetupRepository(bool isDeepValvovan)
        {
            _isDeepValvovan = isDeepValvovan;
        }

        /// <summary>
        /// Only the connection is cleared; the caches and the saved product id stay in place.
        /// </summary>
        public void Reset()
        {
            _connection = null;
        }
        #endregion
        /// <summary>
        /// Returns true when marketStatus exactly equals one comma-separated entry of the first
        /// StatusRules row's SearchOnly. With "X,Y" and "Y" the result is true; with "X, Y" the
        /// entry is " Y" and the result is false.
        /// </summary>
        public async Task<bool> IsObsoleteDeepAsync(string marketStatus)
        {
            var statusRules = await _connection.QueryAsync<StatusRules>(ConstantStatusRulesSearchOnlyDeepQuery);

            if (statusRules != null && statusRules.Any())
            {
                var model = statusRules.FirstOrDefault();

                // Find returns null for no match, so IsNullOrEmpty tests whether a match was
                // found. A match on an empty entry also counts as not found.
                if (model != null && !String.IsNullOrEmpty(model.SearchOnly) && !String.IsNullOrEmpty(model.SearchOnly.Split(',').ToList().Find((string status) => status.Equals(marketStatus))))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Splits the first StatusRules row's HidePrice on commas. A missing row or a null
        /// HidePrice gives an empty list.
        /// </summary>
        public async Task<List<string>> GetHidePriceStatusRulesAsync()
        {
            var statusRules = await _connection.QueryAsync<StatusRules>(ConstantStatusRulesSearchOnlyDeepQuery);

            return statusRules?.FirstOrDefault()?.HidePrice?.Split(',').ToList() ?? new List<string>();
        }
        #region Methods - Deep Queries
        /// <summary>
        /// Returns every CategoryProduct link for the category; callers sort by Position.
        /// </summary>
        async Task<IEnumerable<CategoryProduct>> GetCategoryProductsByCategoryIdAsync(int categoryId)
        {
            string deepQuery = ConstantProductCategoryDefaultQuery + "CategoryId = ?";
            return await _connection.QueryAsync<CategoryProduct>(deepQuery, categoryId);
        }

        /// <summary>
        /// Maps an old id from LegacyProductMapping.Id to its ProductId, or returns null when there
        /// is no row.
        /// </summary>
        async Task<int?> GetNewProductIdForDeepAsync(int id)
        {
            string deepQuery = ConstantNewProductIdLegacyProductMappingDeepQuery + "Id = ?";
            var queryContent = await _connection.QueryAsync<LegacyProductMapping>(deepQuery, id);
            var correspondingLegacyProduct = queryContent.FirstOrDefault();

            return correspondingLegacyProduct?.ProductId;
        }

        /// <summary>
        /// Only the first link is used for a product in several categories. 9999999 is returned
        /// when there is none.
        /// </summary>
        async Task<int> GetCategoryByProductIdAsync(int productId)
        {
            string deepQuery = ConstantProductCategoryDefaultQuery + "ProductId = ?";
            var queryContent = await _connection.QueryAsync<CategoryProduct>(deepQuery, productId);
            return queryContent.FirstOrDefault()?.CategoryId ?? 9999999;
        }

        /// <summary>
        /// Returns the category's products in Position order, skipping those whose MarketStatus is
        /// listed in the first StatusRules row's SearchOnly. The whole product table is loaded once
        /// and scanned for each link.
        /// </summary>
        async Task<IEnumerable<ValvovanProduct>> GetOrderedProductsByCategoryIdForDeepAsync(int categoryId)
        {
            var statusRules = await _connection.QueryAsync<StatusRules>(ConstantStatusRulesSearchOnlyDeepQuery);

            List<string> statusRulesSearchOnly = new List<string> { };

            if (statusRules != null)
            {
                // A missing row or a null SearchOnly leaves the list empty.
                statusRulesSearchOnly = statusRules.FirstOrDefault()?.SearchOnly?.Split(',').ToList() ?? new List<string>();
            }

            IList<ValvovanProduct> desiredProducts = new List<ValvovanProduct>();

            var categoryProducts = await GetCategoryProductsByCategoryIdAsync(categoryId);
            // This ordering alone decides the output order.
            var sortedCategoryProducts = categoryProducts.OrderBy(categoryProduct => categoryProduct.Position);
            var productsList = (await GetAllAsync()).ToList();

            //Display categoryProducts with no specific statuses

            foreach (var categoryProduct in sortedCategoryProducts)
            {

                foreach (var product in productsList)
                {
                    // When the SearchOnly list is empty, this continue fires for every product, so
                    // the method returns no products at all.
                    if (product.Id != categoryProduct.ProductId || !statusRulesSearchOnly.Any())
                    {
                        continue;
                    }
                    // A listed status skips the product. A duplicate CategoryProduct link for the
                    // same product adds it again.
                    bool statusRulesCheck = !String.IsNullOrEmpty(statusRulesSearchOnly.Find((string status) => status.Equals(product.MarketStatus)));
                    if (statusRulesCheck)
                    {
                        break;
                    }
                    desiredProducts.Add(product);
                    break;
                }
            }
            return desiredProducts;
        }
        #endregion

    }

}
