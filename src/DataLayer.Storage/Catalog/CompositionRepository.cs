/*
 * Caches all Composition rows on InitializeAsync and returns those whose parent is the given
 * product; an unknown product id gives an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class CompositionRepository : ISqliteRepository, ICompositionRepository
    {
        IEnumerable<IComposition> _compositions = new List<IComposition>();

        public IEnumerable<IComposition> GetCompositionsForProduct(int productId)
        {
            // Deferred query: it filters when enumerated, over the collection held at call time.
            return _compositions
                .Where(composition => composition.IdProductParent == productId);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _compositions = await connection.Table<Composition>().ToListAsync();
        }
    }
}
