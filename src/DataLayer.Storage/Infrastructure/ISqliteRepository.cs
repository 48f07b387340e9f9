using DataLayer.Portable.Infrastructure;
using SQLite;
using System.Threading.Tasks;

namespace DataLayer.Storage.Infrastructure
{
    /// <summary>
    /// Interface d'un répository avec implementation d'initialisation pour sqlite.
    /// </summary>
    public interface ISqliteRepository : IRepository
    {
        #region Methods

        /// <summary>
        /// Initialisation du répository.
        /// </summary>
        /// <param name="connection">Connexion sqlite.</param>
        Task InitializeAsync(SQLiteAsyncConnection connection);

        #endregion
    }
}
