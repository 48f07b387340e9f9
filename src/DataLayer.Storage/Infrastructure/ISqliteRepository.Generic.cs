/*
 * Lets repositories load themselves from an open SQLite async connection, and in generic form adds
 * read-only access to base data objects.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Infrastructure
{
    public interface ISqliteRepository
    {
        Task InitializeAsync(SQLiteAsyncConnection connection);
    }

    public interface ISqliteRepository<T> : IReadOnlyRepository<T>, ISqliteRepository, IRepository where T : DataLayer.Portable.IBaseDataObject
    {
    }
}
