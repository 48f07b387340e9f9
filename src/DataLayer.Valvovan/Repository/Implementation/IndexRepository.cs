/*
 * Creates the catalog's secondary indexes over the connection given to InitializeAsync, one CREATE
 * INDEX IF NOT EXISTS statement at a time. SetupRepository picks one of two scripts: 26 statements
 * for the standard database or 23 for the deep one. CountIndexesToCreate and CreateAllIndexesAsync
 * both read that choice on every call through Indexes, so it must be set before either runs. The
 * Product repository members throw NotSupportedException. Reset drops the connection, and index
 * creation fails until InitializeAsync runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class IndexRepository : ISqliteRepository<Product>, IRepository<Product>, IIndexRepository, IResetRepository, ISetupValvovanRepository
    {
        private SQLiteAsyncConnection _connection;
        private const string ConstantSQLScript =
@"
CREATE INDEX IF NOT EXISTS idx_accessories_productid on Accessories(ProductId);
CREATE INDEX IF NOT EXISTS idx_accessories_refproductid on Accessories(ReferencedProductId);
CREATE INDEX IF NOT EXISTS idx_categories_parentid on Categories(ParentId);
CREATE INDEX IF NOT EXISTS idx_categories_level on Categories(Level);
CREATE INDEX IF NOT EXISTS idx_categorydetails_category_lang on CategoryDetails(CategoryId, Language);
CREATE INDEX IF NOT EXISTS idx_categorylogo_category_lang on CategoryLogoImages(CategoryId, Language);
CREATE INDEX IF NOT EXISTS idx_categorynames_category_lang on CategoryNames(CategoryId, Language);
CREATE INDEX IF NOT EXISTS idx_downloadtitles_download_lang on DownloadTitles(DownloadId, Language);
CREATE INDEX IF NOT EXISTS idx_downloads_category on Downloads(CategoryId);
CREATE INDEX IF NOT EXISTS idx_featuredescriptions_feature_lang on FeatureDescriptions(FeatureId, Language);
CREATE INDEX IF NOT EXISTS idx_features_type on Features(Type);
CREATE INDEX IF NOT EXISTS idx_documents_lang on Documents(Language);
CREATE INDEX IF NOT EXISTS idx_Documentcaptions_document_lang on DocumentCaptions(DocumentId, Language);
CREATE INDEX IF NOT EXISTS idx_Documentdescriptions_document_lang on DocumentDescriptions(DocumentId, Language);
CREATE INDEX IF NOT EXISTS idx_pdownloads_downloadid on PDownloads(DownloadId);
CREATE INDEX IF NOT EXISTS idx_pdownloads_documentid on PDownloads(DocumentId);
CREATE INDEX IF NOT EXISTS idx_pdownloads_productid on PDownloads(ProductId);
CREATE INDEX IF NOT EXISTS idx_pfeaturevalues_pfeature_lang on PFeatureValues(PFeatureId, Language);
CREATE INDEX IF NOT EXISTS idx_pfeatures_productid on PFeatures(ProductId);
CREATE INDEX IF NOT EXISTS idx_pfeatures_featureid on PFeatures(FeatureId);
CREATE INDEX IF NOT EXISTS idx_pfeatures_feature_and_product on PFeatures(ProductId,FeatureId);
CREATE INDEX IF NOT EXISTS idx_pimages_product_lang on PImages(ProductId, Language);
CREATE INDEX IF NOT EXISTS idx_productdescriptions_product_lang on ProductDescriptions(ProductId, Language);
CREATE INDEX IF NOT EXISTS idx_productshortdescriptions_product_lang on ProductShortDescriptions(ProductId, Language);
CREATE INDEX IF NOT EXISTS idx_products_categoryid on Products(CategoryId);
CREATE INDEX IF NOT EXISTS idx_oldproductrefs_oldref_newref on OldProductRefs(Oldref,NewRef);
";

        /// <summary>
        /// Holds the same statements minus the Documents language, PFeatureValues and Products
        /// category indexes. The deep FTS populate query joins no PFeatureValues, so its INDEXED BY
        /// hint still finds its index.
        /// </summary>
        private const string ConstantSQLDeepScript =
            @"
CREATE INDEX IF NOT EXISTS idx_accessories_productid on Accessories(ProductId);
CREATE INDEX IF NOT EXISTS idx_accessories_refproductid on Accessories(ReferencedProductId);
CREATE INDEX IF NOT EXISTS idx_categories_parentid on Categories(ParentId);
CREATE INDEX IF NOT EXISTS idx_categories_level on Categories(Level);
CREATE INDEX IF NOT EXISTS idx_categorydetails_category_lang on CategoryDetails(CategoryId, Language);
CREATE INDEX IF NOT EXISTS idx_categorylogo_category_lang on CategoryLogoImages(CategoryId, Language);
CREATE INDEX IF NOT EXISTS idx_categorynames_category_lang on CategoryNames(CategoryId, Language);
CREATE INDEX IF NOT EXISTS idx_downloadtitles_download_lang on DownloadTitles(DownloadId, Language);
CREATE INDEX IF NOT EXISTS idx_downloads_category on Downloads(CategoryId);
CREATE INDEX IF NOT EXISTS idx_featuredescriptions_feature_lang on FeatureDescriptions(FeatureId, Language);
CREATE INDEX IF NOT EXISTS idx_features_type on Features(Type);
CREATE INDEX IF NOT EXISTS idx_Documentcaptions_document_lang on DocumentCaptions(DocumentId, Language);
CREATE INDEX IF NOT EXISTS idx_Documentdescriptions_document_lang on DocumentDescriptions(DocumentId, Language);
CREATE INDEX IF NOT EXISTS idx_pdownloads_downloadid on PDownloads(DownloadId);
CREATE INDEX IF NOT EXISTS idx_pdownloads_documentid on PDownloads(DocumentId);
CREATE INDEX IF NOT EXISTS idx_pdownloads_productid on PDownloads(ProductId);
CREATE INDEX IF NOT EXISTS idx_pfeatures_productid on PFeatures(ProductId);
CREATE INDEX IF NOT EXISTS idx_pfeatures_featureid on PFeatures(FeatureId);
CREATE INDEX IF NOT EXISTS idx_pfeatures_feature_and_product on PFeatures(ProductId,FeatureId);
CREATE INDEX IF NOT EXISTS idx_pimages_product_lang on PImages(ProductId, Language);
CREATE INDEX IF NOT EXISTS idx_productdescriptions_product_lang on ProductDescriptions(ProductId, Language);
CREATE INDEX IF NOT EXISTS idx_productshortdescriptions_product_lang on ProductShortDescriptions(ProductId, Language);
CREATE INDEX IF NOT EXISTS idx_oldproductrefs_oldref_newref on OldProductRefs(Oldref,NewRef);
";
        /// <summary>
        /// This stays false until SetupRepository runs, so the standard script is the default.
        /// </summary>
        private bool _isDeepValvovan;

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _connection = connection;
            // Completes at once; nothing is read from the database here.
            await Task.FromResult(0);
        }

        public int CountIndexesToCreate()
        {
            // Equals the last value CreateAllIndexesAsync reports, so progress can be shown as
            // reported out of total.
            return Indexes.Count();
        }

        public async Task CreateAllIndexesAsync(IProgress<int> updateProgress = null)
        {
            var indexesProcessed = 0;
            foreach (var index in Indexes)
            {
                // Statements run one after another. If one throws, the indexes already created
                // stay, and a rerun skips them because of IF NOT EXISTS.
                await _connection.ExecuteAsync(index).ConfigureAwait(false);
                indexesProcessed++;
                if (updateProgress != null)
                {
                    // Reports the running count, from 1 up to the total, not a percentage.
                    updateProgress.Report(indexesProcessed);
                }
            }
        }

        /// <summary>
        /// Rebuilt from the current flag on every read; no list is cached.
        /// </summary>
        private IEnumerable<string> Indexes => GetSqlScriptIndex(_isDeepValvovan ? ConstantSQLDeepScript : ConstantSQLScript);

        private static IEnumerable<string> GetSqlScriptIndex(string script)
        {
            // Splitting on ';' leaves a final chunk holding only a newline, which the whitespace
            // filter drops, so each kept chunk is exactly one statement.
            return script.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(i => !string.IsNullOrWhiteSpace(i));
        }

        public Task<Product> CreateNewAsync()
        {
            throw new NotSupportedException();
        }

        public Task<bool> DeleteAsync(Product item)
        {
            throw new NotSupportedException();
        }

        public Task<IEnumerable<Product>> GetAllAsync()
        {
            throw new NotSupportedException();
        }

        public Task<Product> FindByIdAsync(int id)
        {
            throw new NotSupportedException();
        }

        public void Reset()
        {
            // Only the connection is cleared; the deep flag survives a Reset.
            _connection = null;
        }

        public void SetupRepository(bool isDeepValvovan)
        {
            _isDeepValvovan = isDeepValvovan;
        }
    }
}
