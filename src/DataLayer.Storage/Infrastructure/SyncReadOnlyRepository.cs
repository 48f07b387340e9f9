/*
 * Base for repositories that load a SQLite table into a read-only in-memory list and answer
 * synchronous lookups from it.
 */
using DataLayer.Portable;
using DataLayer.Portable.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Infrastructure
{
    public abstract class SyncReadOnlyRepository<T, TInterface> : ISyncReadOnlyRepository<TInterface>, ISqliteRepository
        where T : class, TInterface, new()
        where TInterface : IBaseDataObject
    {
        protected IReadOnlyList<TInterface> Values { get; private set; }

        /// <summary>
        /// Returns default for a null id, or before InitializeAsync has run, instead of failing.
        /// Otherwise it returns the first row whose Id equals the value.
        /// </summary>
        public TInterface FindById(int? id)
        {
            if (!id.HasValue || Values == null)
            {
                return default(TInterface);
            }

            return Values.FirstOrDefault(item => item.Id == id);
        }

        public IEnumerable<TInterface> GetAll()
        {
            // This is null until InitializeAsync completes.
            return Values;
        }

        public virtual async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            Values = await GetOrderedQuery(connection.Table<T>()).ToListAsync();
        }

        /// <summary>
        /// Hook for subclasses to add ordering to the query. The base returns the query unchanged,
        /// so no ordering is applied.
        /// </summary>
        protected virtual AsyncTableQuery<T> GetOrderedQuery(AsyncTableQuery<T> query)
        {
            return query;
        }
    }
}
