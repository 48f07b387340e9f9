/*
 * Reads the displayed features of one product from the catalog tables, choosing between two
 * queries with a flag set through SetupRepository. InitializeAsync only keeps the connection and
 * Reset clears it, so after a Reset, InitializeAsync must run again before the next lookup. Both
 * queries skip the same three feature types and return distinct rows. They differ in where the
 * feature value comes from and in how the rows are ordered.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    using DataLayer.Storage.Infrastructure;

    public class ProductFeatureRepository : ISqliteRepository, IProductFeatureRepository, IResetRepository, ISetupValvovanRepository
    {
        /// <summary>
        /// Takes the value from PFeatureValues through the PFeature Id and orders rows by feature
        /// name.
        /// </summary>
        private const string ConstantFeaturesForProductQuery = @"
            select distinct pf.FeatureId, fd.Value [FeatureName], pfv.Value [FeatureValue]
            from PFeatures pf
            inner join Features f on (f.Id = pf.FeatureId)
            inner join FeatureDescriptions fd on f.Id = fd.FeatureId
            inner join PFeatureValues pfv on pfv.PFeatureId = pf.Id
            where f.Type not in ('CALCPRDDESIGSHORT', 'TEXTESEARCHWORDS', 'DESIGNATIONSYNTAX_PRODUCT-DESCRIPTION')
            and pf.ProductId = ?
            order by fd.Value ASC";

        /// <summary>
        /// Takes the value straight from PFeatures.Value and keeps the stored Position order.
        /// </summary>
        private const string ConstantFeaturesForProductOrderedByPositionForDeepQuery = @"
            select distinct pf.FeatureId, pf.Value [FeatureValue], fd.Value [FeatureName], pf.Position
            from PFeatures pf
            inner join Features f on (f.Id = pf.FeatureId)
            inner join FeatureDescriptions fd on f.Id = fd.FeatureId
            where f.Type not in ('CALCPRDDESIGSHORT', 'TEXTESEARCHWORDS', 'DESIGNATIONSYNTAX_PRODUCT-DESCRIPTION')
            and pf.ProductId = ?
            order by pf.Position ASC";

        private SQLiteAsyncConnection _connection;
        /// <summary>
        /// False until SetupRepository is called, so the name-ordered query is used by default.
        /// </summary>
        private bool _isDeepValvovan;

        public Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _connection = connection;

            return Task.CompletedTask;
        }

        public async Task<IEnumerable<ProductFeature>> GetProductFeaturesForProductAsync(int productId)
        {
            if (_isDeepValvovan)
            {
                return
                    await _connection.QueryAsync<ProductFeature>(ConstantFeaturesForProductOrderedByPositionForDeepQuery,
                        productId);
            }

            var result = await _connection.QueryAsync<ProductFeature>(ConstantFeaturesForProductQuery, productId);
            // The rows are sorted by name again in memory after the SQL sort, this time with the
            // default .NET string comparison.
            return result.OrderBy(productFeature => productFeature.FeatureName);
        }

        public void Reset()
        {
            _connection = null;
        }

        public void SetupRepository(bool isDeepValvovan)
        {
            _isDeepValvovan = isDeepValvovan;
        }
    }
}
