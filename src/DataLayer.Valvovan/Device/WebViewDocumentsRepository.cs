/*
 * Keeps WebViewDeviceDocument rows in the WebViewDocuments table over a sqlite-net async
 * connection. InitializeAsync stores the connection and creates the table, and must run before any
 * other call. Adding a document first deletes rows with the same title, so adding a title replaces
 * any earlier document with it. The IsOpened flag, set by MarkAsOpenedAsync, drives the count of
 * new documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Valvovan.Device
{
    public class WebViewDocumentsRepository : IWebViewDocumentsRepository, ISqliteRepository
    {
        private readonly ILogger _logger;
        private SQLite.SQLiteAsyncConnection _connection;

        public WebViewDocumentsRepository(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A null Title matches no row in SQL, so nothing is deleted before the insert.
        /// </summary>
        public async Task AddAsync(WebViewDeviceDocument document)
        {
            // If a WebView document with the same title exists, it must be removed before the new document is stored
            await _connection.ExecuteAsync("DELETE FROM WebViewDocuments WHERE Title = ?", document.Title);

            // Runs as its own statement after the delete; sqlite-net writes the new
            // autoincremented Id back into document.
            await _connection.InsertAsync(document);
        }

        public async Task RemoveAsync(int documentId)
        {
            await _connection.ExecuteAsync("DELETE FROM WebViewDocuments WHERE Id = ?", documentId);
        }

        public async Task MarkAsOpenedAsync(int documentId)
        {
            // Stores 1, the integer sqlite-net uses for true; an unknown id updates no row.
            await _connection.ExecuteAsync("UPDATE WebViewDocuments SET IsOpened = 1 WHERE Id = ?", documentId);
        }

        public async Task<int> CheckForNewDocumentsAsync()
        {
            // Counts rows whose IsOpened is still 0, so marking one unopened row as opened lowers
            // the result by one.
            return await _connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM WebViewDocuments WHERE IsOpened = 0");
        }

        public async Task<WebViewDeviceDocument> FindByIdAsync(int id)
        {
            var result = await _connection.QueryAsync<WebViewDeviceDocument>("SELECT * FROM WebViewDocuments WHERE Id = ?", id);
            // Null when no row has that Id.
            return result.FirstOrDefault();
        }

        public async Task<IEnumerable<WebViewDeviceDocument>> GetAllAsync()
        {
            return await _connection.Table<WebViewDeviceDocument>().ToListAsync();
        }

        /// <summary>
        /// A failure while creating the table is logged and not rethrown.
        /// </summary>
        public async Task InitializeAsync(SQLite.SQLiteAsyncConnection connection)
        {
            try
            {
                _connection = connection;
                await _connection.CreateTableAsync<WebViewDeviceDocument>();
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "repository initialization failed");
            }
        }
    }
}
