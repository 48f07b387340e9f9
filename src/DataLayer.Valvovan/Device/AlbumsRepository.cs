/*
 * Stores Album rows in an SQLite table named Albums, where each album has an auto-incremented
 * integer Id and also a Guid that some calls use as the key. InitializeAsync must run first: it
 * keeps the connection that every other method uses and creates the table, and any failure there
 * is logged and swallowed rather than thrown. Writes go through raw SQL. AddAsync deletes any row
 * with the same Id before inserting, and RenameAsync matches on Guid.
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
    [Table("Albums")]
    public class Album : IBaseDataObject, IGuidBasedObject
    {
        [PrimaryKey,AutoIncrement]
        public int Id { get; set; }
        public DateTime CreationDate { get; set; }
        public string AlbumName { get; set; }
        public Guid Guid { get; set; }
    }

    public class AlbumsRepository : IAlbumsRepository, ISqliteRepository
    {
        private readonly ILogger _logger;
        private SQLiteAsyncConnection _connection;

        public AlbumsRepository(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Deleting by Id first lets an album that already carries a stored Id replace the old row.
        /// The delete and the insert are two separate statements with no enclosing transaction.
        /// </summary>
        public async Task AddAsync(Album album)
        {
            await _connection.ExecuteAsync("DELETE FROM Albums WHERE Id = ?", album.Id);
            await _connection.InsertAsync(album);
        }

        public async Task RemoveAsync(int albumId)
        {
            await _connection.ExecuteAsync("DELETE FROM Albums WHERE Id = ?", albumId);
        }

        public async Task RemoveByGuidAsync(Guid albumGuid)
        {
            await _connection.ExecuteAsync("DELETE FROM Albums WHERE Guid = ?", albumGuid);
        }

        public async Task<Album> FindByIdAsync(int id)
        {
            // Returns the first row with that Id, or null when none matches.
            return (await _connection.QueryAsync<Album>("SELECT * FROM Albums WHERE Id = ?", id)).FirstOrDefault();
        }

        public async Task<IEnumerable<Album>> GetAllAsync()
        {
            return await _connection.Table<Album>().ToListAsync();
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            try
            {
                // The connection is kept before the table is created, so it is set even if
                // CreateTableAsync throws and the error is only logged.
                _connection = connection;
                await _connection.CreateTableAsync<Album>();
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "repository initialization failed");
            }
        }

        /// <summary>
        /// Only AlbumName changes, and the row is found by Guid, so the album's Id plays no part
        /// here.
        /// </summary>
        public async Task RenameAsync(Album album)
        {
            await _connection.ExecuteAsync("UPDATE Albums SET AlbumName = ? WHERE Guid = ?", album.AlbumName, album.Guid);
        }

        public async Task<Album> GetAlbumByGuidAsync(Guid albumGuid)
        {
            // Returns the first row with that Guid, or null when none matches.
            return (await _connection.QueryAsync<Album>("SELECT * FROM Albums WHERE Guid = ?", albumGuid)).FirstOrDefault();
        }
    }
}
