/*
 * Runs category queries directly against the SQLite connection given to InitializeAsync and caches
 * no rows. SetupRepository chooses between two query families. The plain family links products
 * through Products.CategoryId, and the deep family links them through the CategoryProduct table.
 * Product counts and product searches cover a whole subtree by walking ParentId links with a
 * recursive CTE. Reset drops the connection, and GetTopCategoriesAsync then returns an empty
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class CategoriesRepository : ISqliteRepository, ICategoryRepository, IResetRepository, ISetupValvovanRepository
    {
        #region Attributes
        
        /// <summary>
        /// A top-level category is one with no ParentId. The join keeps only categories that have a
        /// non-null name row, and a category with several name rows comes back once per row.
        /// </summary>
        private const string ConstantTopCategoriesQuery = @"
            select  [Value] as Name, [Order], [Image], [CategoryId] as Id
            from Categories
            JOIN CategoryNames
            ON Categories.Id = CategoryNames.CategoryId
            where Categories.ParentId is NULL AND CategoryNames.Value is NOT NULL
            Order By [Order]";

        /// <summary>
        /// The ? placeholder is bound to parentId, so only direct children are returned, ordered by
        /// Order.
        /// </summary>
        private const string ConstantGetSubCategoriesByParentIdQuery = @"
            select [Value] as Name, [Order], [ParentId], [Level], [CategoryId] as Id
            from Categories
            JOIN CategoryNames
            ON Categories.Id = CategoryNames.CategoryId
            WHERE Categories.ParentId = ?
            Order By [Order]";

        /// <summary>
        /// The CTE starts from the bound id and keeps adding each category whose ParentId is
        /// already in the set. For example, if 2 and 3 are children of 1 and 4 is a child of 2,
        /// starting at 1 gives the set {1,2,3,4}. UNION drops repeated ids, so the walk stops.
        /// </summary>
        private const string ConstantSubCategoriesProductCountQuery = @"
            SELECT Id from Products WHERE CategoryId in (
            WITH RECURSIVE subCategoryProductsCount(n) AS (
	            VALUES(?)
	            UNION
	            SELECT Id from Categories, subCategoryProductsCount
	            WHERE Categories.ParentId = subCategoryProductsCount.n)
            SELECT Id From Categories
            WHERE Id in subCategoryProductsCount)";

        /// <summary>
        /// Uses the same subtree walk but reads links from CategoryProduct. A product linked to two
        /// categories in the subtree is therefore returned twice.
        /// </summary>
        private const string ConstantSubCategoriesProductCountDeepQuery = @"
            SELECT ProductId from CategoryProduct WHERE CategoryId in (
            WITH RECURSIVE subCategoryProductsCount(n) AS (
	            VALUES(?)
	            UNION
	            SELECT Id from Categories, subCategoryProductsCount
	            WHERE Categories.ParentId = subCategoryProductsCount.n)
            SELECT Id From Categories
            WHERE Id in subCategoryProductsCount)";

        /// <summary>
        /// This is the plain-form count query, which also leaves out any product whose MarketStatus
        /// appears in the fixed literal list.
        /// </summary>
        private const string ConstantSubCategoriesProductWithoutObsoleteCountQuery = @"
            SELECT Id from Products WHERE CategoryId in (
            WITH RECURSIVE subCategoryProductsCount(n) AS (
	            VALUES(?)
	            UNION
	            SELECT Id from Categories, subCategoryProductsCount
	            WHERE Categories.ParentId = subCategoryProductsCount.n)
            SELECT Id From Categories
            WHERE Id in subCategoryProductsCount)
            AND MarketStatus NOT IN ('3D','3R','5A','5B','5C','5D','5F','5S','5V','7A')";

        /// <summary>
        /// Deep form: the excluded statuses are read from StatusRules.SearchOnly by splitting it on
        /// commas. For example, "A,B" becomes the values A and B. A product is left out when its
        /// status is listed by any rule row.
        /// </summary>
        private const string ConstantSubCategoriesProductWithoutObsoleteCountDeepQuery = @"
            SELECT catPr.ProductId from CategoryProduct catPr
            INNER JOIN Products pr ON catPr.ProductId = pr.Id
            WHERE catPr.CategoryId in (
            WITH RECURSIVE subCategoryProductsCount(n) AS (
	            VALUES(?)
	            UNION
	            SELECT Id from Categories, subCategoryProductsCount
	            WHERE Categories.ParentId = subCategoryProductsCount.n)
            SELECT Id From Categories
            WHERE Id in subCategoryProductsCount)
            AND NOT EXISTS (SELECT 1 FROM StatusRules sr WHERE pr.MarketStatus IN(WITH split(value, str) AS(SELECT '', sr.SearchOnly || ',' UNION ALL SELECT substr(str, 0, instr(str, ',')), substr(str, instr(str, ',') + 1) FROM split WHERE str != '') SELECT value FROM split WHERE value!= ''))";

        private const string ConstantAllCategoriesNameQuery = @"
            SELECT [CategoryId] as Id, [Value] as Name
            FROM CategoryNames
            WHERE CategoryNames.Value is NOT NULL";
        
        /// <summary>
        /// Null until InitializeAsync runs, and null again after Reset.
        /// </summary>
        private SQLiteAsyncConnection _connection;
        /// <summary>
        /// Defaults to false, which selects the plain queries. It is read on every query, so
        /// calling SetupRepository again affects later calls.
        /// </summary>
        private bool _isDeepValvovan;

        #endregion


        #region Methods

        public async Task<IEnumerable<Category>> GetTopCategoriesAsync()
        {
            if (_connection == null)
            {
                return Enumerable.Empty<Category>();
            }
            var topCategories = await _connection.QueryAsync<Category>(ConstantTopCategoriesQuery);
            // The null-conditional guards against a null query result before the categories are
            // enumerated.
            if (topCategories?.Any() == true)
            {
                foreach (var category in topCategories)
                {
                    // Runs one extra query per category. These counts exclude products with a
                    // listed market status, unlike the product-id search below.
                    category.ProductsNumber =
                        await GetProductsNumberByParentCategory(category);
                }
            }

            return topCategories;
        }

        public async Task<IEnumerable<Category>> GetSubCategoriesByParentIdAsync(int parentId)
        {
            var subCategories = await _connection.QueryAsync<Category>(ConstantGetSubCategoriesByParentIdQuery, parentId);
            foreach (var category in subCategories)
            {
                // Each child's count covers its own whole subtree, not just its direct products.
                category.ProductsNumber = await GetProductsNumberByParentCategory(category);
            }
            return subCategories;
        }

        #endregion

        public async Task<IEnumerable<string>> GetCategoriesNameBySearchAsync(string searchText)
        {
            const string query = ConstantAllCategoriesNameQuery;

            var result = await _connection.QueryAsync<Category>(query);
            // Every name is loaded, then matched in memory without regard to case by lowering both
            // sides. The matches are sorted and then made distinct. An empty searchText matches
            // every name.
            return result.Select(category => category.Name).Where(name => name.ToLower().Contains(searchText.ToLower()))
                .OrderBy(category => category).Distinct();
        }

        public async Task<IEnumerable<int>> GetProductsIdsByCategoryNameSearchAsync(string searchText)
        {
            const string getCategories = ConstantAllCategoriesNameQuery;

            var result = await _connection.QueryAsync<Category>(getCategories);
            // This filter is lazy and is evaluated once, by the foreach below.
            var categories = result.Where(category => category.Name.ToLower().Contains(searchText.ToLower()));

            const string query = ConstantSubCategoriesProductCountQuery;
            const string queryDeep = ConstantSubCategoriesProductCountDeepQuery;

            List<ProductTableId> productTableIds = new List<ProductTableId>();

            foreach (var category in categories)
            {
                // Results from each matching category are concatenated without removing repeats.
                // If category 1 and its child 2 both match and both contain product 7, the subtree
                // walk finds 7 twice.
                var selectedQuery = _isDeepValvovan ? queryDeep : query;
                productTableIds.AddRange(
                    await _connection.QueryAsync<ProductTableId>(selectedQuery, category.Id));
            }

            return productTableIds.Select(product => product.Id);
        }

        #region Tools
        
        /// <summary>
        /// Must be called before querying for the deep family to be used.
        /// </summary>
        public void SetupRepository(bool isDeepValvovan)
        {
            _isDeepValvovan = isDeepValvovan;
        }
        
        public Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Only stores the connection. No query runs until a lookup is made.
            _connection = connection;
            return Task.CompletedTask;
        }

        public void Reset()
        {
            _connection = null;
        }

        /// <summary>
        /// Counts rows rather than distinct products. In the deep form, a product linked to two
        /// categories in the subtree counts as 2. The result is never null even though the type is
        /// int?.
        /// </summary>
        private async Task<int?> GetProductsNumberByParentCategory(Category category)
        {
            const string query = ConstantSubCategoriesProductWithoutObsoleteCountQuery;
            const string queryDeep = ConstantSubCategoriesProductWithoutObsoleteCountDeepQuery;
            var selectedQuery = _isDeepValvovan ? queryDeep : query;
            var products = await _connection.QueryAsync<int>(selectedQuery, category.Id);
            return products.Count();
        }

        #endregion
    }
}
