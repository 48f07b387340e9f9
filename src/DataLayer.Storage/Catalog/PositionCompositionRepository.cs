/*
 * Loads every PositionComposition row into memory on InitializeAsync and filters it by composition
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class PositionCompositionRepository : ISqliteRepository, IPositionCompositionRepository
    {
        private IEnumerable<IPositionComposition> _positionCompositions = new List<IPositionComposition>();

        public IEnumerable<IPositionComposition> GetPositionCompositionsForCompositions(IEnumerable<int> compositionsIds)
        {
            // Deferred, and it runs Contains over compositionsIds for each row. A set avoids
            // repeated scans when many ids are passed.
            return _positionCompositions.Where(positionComposition => compositionsIds.Contains(positionComposition.IdComposition));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // No ordering is applied, so results follow the order SQLite returns.
            _positionCompositions = await connection.Table<PositionComposition>().ToListAsync();
        }
    }
}
