/*
 * Base for repositories that load a whole SQLite table into memory once and answer lookups from
 * that list. InitializeAsync must finish before FindById or GetAllAsync is called, because Values
 * is null until then.
 */
using DataLayer.Portable;
using DataLayer.Portable.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Infrastructure
{
    public abstract class ReadOnlyRepository<T, TInterface> : IReadOnlyRepository<TInterface>, ISqliteRepository<TInterface>, ISqliteRepository
        where T : class, TInterface, new()
        where TInterface : IBaseDataObject
    {
        protected List<T> Values { get; private set; }

        /// <summary>
        /// Scans the list in order and returns default when no row has the id.
        /// </summary>
        public TInterface FindById(int id)
        {
            return Values.FirstOrDefault(item => item.Id == id);
        }

        public Task<TInterface> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public Task<IEnumerable<TInterface>> GetAllAsync()
        {
            return Task.FromResult(Values.Cast<TInterface>());
        }

        public virtual async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            this.Values = await connection.Table<T>().ToListAsync();
        }
    }
}
