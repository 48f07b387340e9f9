/*
 * Holds every SupportContact row in memory once InitializeAsync has loaded them in ascending
 * Order, and answers each lookup from that list without querying the database again. Until
 * InitializeAsync completes, every query sees an empty list, so lookups return null or nothing.
 * The async methods only wrap synchronous LINQ results in completed tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class SupportContactRepository : ISqliteRepository<ISupportContact>, ISupportContactRepository
    {
        #region Fields

        /// <summary>
        /// Starts as an empty list, so queries made before initialization return null or empty
        /// sequences instead of throwing. InitializeAsync replaces the whole list.
        /// </summary>
        private IEnumerable<ISupportContact> _supportContact = new List<ISupportContact>();

        #endregion

        #region Methods

        public async Task<IEnumerable<ISupportContact>> GetAllAsync()
        {
            return await Task.FromResult(_supportContact);
        }

        public async Task<ISupportContact> FindByIdAsync(int id)
        {
            return await Task.FromResult(_supportContact.FirstOrDefault(supportContact => supportContact.Id == id));
        }

        /// <summary>
        /// Returns the list of Ids of all contacts of a specific <see cref="ISupportNode"/>.
        /// </summary>
        public async Task<IEnumerable<int>> GetContactsIdsBySupportNodeAsync(int supportNodeId)
        {
            // The Where/Select runs lazily when the caller enumerates the result. It reads the
            // list object the field referenced at the time of this call, and keeps the loaded
            // Order sequence.
            return await Task.FromResult(_supportContact.Where(supportContact => supportContact.IdSupportNode == supportNodeId).Select(supportContact => supportContact.Id));
        }

        public async Task<IEnumerable<ISupportContact>> FindContactsByIdsAsync(IEnumerable<int> contactsIds)
        {
            // The filter is lazy and calls Contains on contactsIds once per stored contact. The
            // caller's sequence may therefore be enumerated many times, and it must stay valid
            // until the result is read.
            return await Task.FromResult(_supportContact.Where(supportContact => contactsIds.Contains(supportContact.Id)));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            var supportContacts = await connection
                .Table<SupportContact>()
                .OrderBy(supportContact => supportContact.Order)
                .ToListAsync();

            // The field is assigned only after the query has completed, so readers keep seeing the
            // previous list until the new one is fully loaded.
            _supportContact = supportContacts;
        }
        #endregion
    }
}
