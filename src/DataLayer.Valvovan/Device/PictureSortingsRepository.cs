/*
 * Stores picture sorting settings in the PictureSortings table over a sqlite-net async connection.
 * InitializeAsync must run first, since it sets the connection that every other method uses.
 * Single-result reads return the first row found, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Valvovan.Device
{
    public class PictureSortingsRepository : IPictureSortingRepository, ISqliteRepository
    {
        private readonly ILogger _logger;
        private SQLite.SQLiteAsyncConnection _connection;

        public PictureSortingsRepository(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The connection is kept before the table is created; if creation throws, the error is
        /// logged and not rethrown, so the caller goes on with the connection set.
        /// </summary>
        public async Task InitializeAsync(SQLite.SQLiteAsyncConnection connection)
        {
            try
            {
                _connection = connection;
                await _connection.CreateTableAsync<PictureSorting>();
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "repository initialization failed");
            }
        }

        /// <summary>
        /// InsertOrReplace overwrites the row whose primary key matches, and otherwise adds a new
        /// row.
        /// </summary>
        public async Task AddOrUpdateAsync(PictureSorting pictureSorting)
        {
            await _connection.InsertOrReplaceAsync(pictureSorting);
        }

        /// <summary>
        /// Loads every row and returns the first, or null when the table is empty; with no ORDER
        /// BY, which row comes first is not fixed.
        /// </summary>
        public async Task<PictureSorting> GetPictureSortingAsync()
        {
            var result = await _connection.Table<PictureSorting>().ToListAsync();
            return result.FirstOrDefault();
        }

        public async Task RemoveAsync(PictureSorting pictureSorting)
        {
            await _connection.DeleteAsync(pictureSorting);
        }

        public async Task<IEnumerable<PictureSorting>> GetAllAsync()
        {
            return await _connection.Table<PictureSorting>().ToListAsync();
        }

        public async Task<PictureSorting> FindByIdAsync(int id)
        {
            var result = await _connection.QueryAsync<PictureSorting>("SELECT * FROM PictureSortings WHERE Id = ?", id);
            // Null when no row has that Id.
            return result.FirstOrDefault();
        }
    }
}
