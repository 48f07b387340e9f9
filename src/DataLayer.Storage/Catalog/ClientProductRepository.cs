/*
 * Caches every ClientProduct row in memory on InitializeAsync and serves all lookups from that
 * list; before initialization, lookups return null or an empty sequence.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class ClientProductRepository : IClientProductRepository, ISqliteRepository
    {
        List<ClientProduct> _clientProducts = new List<ClientProduct>();

        public Task<IClientProduct> FindByIdAsync(int id)
        {
            return Task.FromResult<IClientProduct>(_clientProducts.FirstOrDefault(clientProduct => clientProduct.Id == id));
        }

        public Task<IEnumerable<IClientProduct>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IClientProduct>>(_clientProducts);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _clientProducts = await connection.Table<ClientProduct>().ToListAsync();
        }

        /// <summary>
        /// Treats the first loaded row as the default; the query sets no order, and the result is
        /// null when the table is empty.
        /// </summary>
        public IClientProduct GetDefaultClientProduct()
        {
            return _clientProducts.FirstOrDefault();
        }
    }
}
