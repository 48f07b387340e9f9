/*
 * Reads ProductDocument rows from a SQLite database through an async connection that
 * InitializeAsync supplies and Reset clears. Every query method uses that connection, so
 * InitializeAsync must run before any query. SetupRepository sets a flag that only
 * GetAllDocumentsAsync reads, to choose between the ordered and the unordered product query. The
 * single-document lookups take the first row or return null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class ProductDocumentRepository : ISqliteRepository<ProductDocument>, IProductDocumentRepository, IResetRepository, ISetupValvovanRepository
    {
        /// <summary>
        /// Null until InitializeAsync runs and again after Reset; a query made while it is null
        /// throws a NullReferenceException.
        /// </summary>
        private SQLiteAsyncConnection _connection;
        /// <summary>
        /// Defaults to false, so GetAllDocumentsAsync uses the unordered query until
        /// SetupRepository passes true.
        /// </summary>
        private bool _isDeepValvovan;
        /// <summary>
        /// Returns the Documents columns only; Name and Description stay unset.
        /// </summary>
        private const string ConstantGetDocumentQuery = "select * from Documents where Id = ?";

        /// <summary>
        /// Captions and descriptions are joined on the document alone, so a document with 2
        /// captions and 3 descriptions gives 6 rows. Only this deep variant is ordered by Position.
        /// </summary>
        private const string ConstantOrderedProductDocumentsDeepQuery = @"
            SELECT Documents.*, DocumentCaptions.Value as 'Name', DocumentDescriptions.Value as 'Description'
            FROM Products
            JOIN PDownloads
            ON Products.Id = PDownloads.ProductId
            JOIN Documents
            On PDownloads.DocumentId = Documents.Id
            LEFT JOIN DocumentCaptions
            On PDownloads.DocumentId = DocumentCaptions.DocumentId
            LEFT JOIN DocumentDescriptions
            On PDownloads.DocumentId = DocumentDescriptions.DocumentId
            WHERE Products.Id = ? ORDER BY Documents.Position ASC";

        /// <summary>
        /// Has the same joins and the same row multiplication as the deep query but no ORDER BY, so
        /// row order is whatever SQLite returns.
        /// </summary>
        private const string ConstantGetProductDocumentsQuery = @"
            SELECT Documents.*, DocumentCaptions.Value as 'Name', DocumentDescriptions.Value as 'Description'
            FROM Products
            JOIN PDownloads
            ON Products.Id = PDownloads.ProductId
            JOIN Documents
            On PDownloads.DocumentId = Documents.Id
            LEFT JOIN DocumentCaptions
            On PDownloads.DocumentId = DocumentCaptions.DocumentId
            LEFT JOIN DocumentDescriptions
            On PDownloads.DocumentId = DocumentDescriptions.DocumentId
            WHERE Products.Id = ?";

        /// <summary>
        /// A document must be linked to a product through PDownloads; otherwise no row is returned
        /// and the caller gets null. When there are several rows, the first one is taken.
        /// </summary>
        private const string ConstantGetDocumentByIdQuery = @"
            SELECT Documents.*, DocumentCaptions.Value as 'Name', DocumentDescriptions.Value as 'Description'
            FROM Products
            JOIN PDownloads
            ON Products.Id = PDownloads.ProductId
            JOIN Documents
            On PDownloads.DocumentId = Documents.Id
            LEFT JOIN DocumentCaptions
            On PDownloads.DocumentId = DocumentCaptions.DocumentId
            LEFT JOIN DocumentDescriptions
            On PDownloads.DocumentId = DocumentDescriptions.DocumentId
            WHERE Documents.Id = ?";

        /// <summary>
        /// Reads Documents directly, so it also finds documents that no product links to, but
        /// without Name and Description; returns null when no row matches.
        /// </summary>
        public async Task<ProductDocument> FindByIdAsync(int id)
        {
            return (await _connection.QueryAsync<ProductDocument>(ConstantGetDocumentQuery, id)).FirstOrDefault();
        }

        /// <summary>
        /// Returns every Documents row in no set order, with Name and Description unset, as in
        /// FindByIdAsync.
        /// </summary>
        public async Task<IEnumerable<ProductDocument>> GetAllAsync()
        {
            return await _connection.QueryAsync<ProductDocument>("select * from Documents");
        }

        /// <summary>
        /// Only stores the connection and creates or checks no tables, so the returned task is
        /// already complete.
        /// </summary>
        public Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _connection = connection;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The productId is bound to Products.Id; a product with no PDownloads rows gives an empty
        /// sequence.
        /// </summary>
        public async Task<IEnumerable<ProductDocument>> GetAllDocumentsAsync(int productId)
        {
            return await _connection.QueryAsync<ProductDocument>(_isDeepValvovan ? ConstantOrderedProductDocumentsDeepQuery : ConstantGetProductDocumentsQuery, productId);
        }

        /// <summary>
        /// Unlike FindByIdAsync, this fills Name and Description, taking them from the first joined
        /// row.
        /// </summary>
        public async Task<ProductDocument> GetDocumentByIdAsync(int documentId)
        {
            return (await _connection.QueryAsync<ProductDocument>(ConstantGetDocumentByIdQuery, documentId)).FirstOrDefault();
        }

        /// <summary>
        /// Leaves _isDeepValvovan unchanged, so a later InitializeAsync keeps the earlier query
        /// choice.
        /// </summary>
        public void Reset()
        {
            _connection = null;
        }

        /// <summary>
        /// Chooses the query used by GetAllDocumentsAsync.
        /// </summary>
        public void SetupRepository(bool isDeepValvovan)
        {
            _isDeepValvovan = isDeepValvovan;
        }
    }
}
