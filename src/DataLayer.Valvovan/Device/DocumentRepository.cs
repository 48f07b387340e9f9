/*
 * Keeps DeviceDocument rows in an SQLite table named Documents, recording whether each document
 * has been opened and counting the unopened ones. InitializeAsync must be called before anything
 * else, because it sets the shared connection and creates the table. An exception there is logged,
 * not rethrown. Adding deletes any row with the same Id and then inserts, and state changes are
 * plain SQL updates by Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable;
using DataLayer.Storage.Infrastructure;
using System;

namespace DataLayer.Valvovan.Device
{
    [Table("Documents")]
    public class DeviceDocument : IBaseDataObject, IGuidBasedObject
    {
        public int Id { get; set; }
        public bool IsOpened { get; set; }
        public DateTime? DateCreated { get; set; }
        public string AssociatedProductReference { get; set; }
        /// <summary>
        /// Marked Ignore, so the Guid is not stored as a column and reads from the table leave it
        /// at its default value.
        /// </summary>
        [Ignore]
        public Guid Guid { get; set; }
    }

    public class DocumentsRepository : IDocumentsRepository, ISqliteRepository
    {
        private readonly ILogger _logger;
        private SQLiteAsyncConnection _connection;

        public DocumentsRepository(ILogger logger)
        {
            _logger = logger;
        }

        public async Task AddAsync(DeviceDocument document)
        {
            // The delete and the insert are separate statements with no transaction around them.
            await _connection.ExecuteAsync("DELETE FROM Documents WHERE Id = ?", document.Id);
            await _connection.InsertAsync(document);
        }

        public async Task RemoveAsync(int documentId)
        {
            await _connection.ExecuteAsync("DELETE FROM Documents WHERE Id = ?", documentId);
        }

        /// <summary>
        /// Sets the flag to 1, which is how the bool column is stored. An Id with no row changes
        /// nothing.
        /// </summary>
        public async Task MarkAsOpenedAsync(int documentId)
        {
            await _connection.ExecuteAsync("UPDATE Documents SET IsOpened = 1 WHERE Id = ?", documentId);
        }

        /// <summary>
        /// Returns how many documents still have IsOpened = 0, so zero means there is nothing new.
        /// </summary>
        public async Task<int> CheckForNewDocumentsAsync()
        {
            return await _connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM Documents WHERE IsOpened = 0");
        }

        public async Task<DeviceDocument> FindByIdAsync(int id)
        {
            // Returns the first row with that Id, or null when none matches.
            return (await _connection.QueryAsync<DeviceDocument>("SELECT * FROM Documents WHERE Id = ?", id)).FirstOrDefault();
        }

        public async Task<IEnumerable<DeviceDocument>> GetAllAsync()
        {
            return await _connection.Table<DeviceDocument>().ToListAsync();
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            try
            {
                _connection = connection;
                await _connection.CreateTableAsync<DeviceDocument>();
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "repository initialization failed");
            }
        }
    }
}
